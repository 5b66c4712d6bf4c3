/*
 * Holds one string constant whose value equals its name, TTGameManager.
 */
namespace ObroVik
{
    public class TTags
    {
        public const string TTGameManager = "TTGameManager";
    }
}
