/*
 * An empty MonoBehaviour: it declares no fields or methods.
 */
using UnityEngine;

namespace ObroVik
{
    public class RenlaliaQuickPrototype : MonoBehaviour
    {
    }
}
