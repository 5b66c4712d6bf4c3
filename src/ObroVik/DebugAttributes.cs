namespace ObroVik
{
    using System;

    /// <summary>
    /// Used to display float values and toggle components in the debug menu.
    /// Usage: add the attribute on top of the variable.
    /// It will be displayed as text. bool value will be displayed as toggle.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class DebugTextAttribute : Attribute
    {
        public readonly string text;

        public DebugTextAttribute(string value)
        {
            this.text = value;
        }
    }
    /// <summary>
    /// Used to display string values in the debug menu.
    /// Usage: add the attribute on top of the variable.
    /// It will be displayed as free text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class DebugHintAttribute : Attribute
    {
        public readonly string text;

        public DebugHintAttribute(string value)
        {
            this.text = value;
        }
    }
}
