namespace Melsatra
{
    using System;

    /// <summary>
    /// A class for logging messages to the console with a severity prefix.
    /// </summary>
    public static class Logger
    {
        public static void Trace(string message, params object[] arguments)
        {
            // The message is a composite format string, so a literal brace must be doubled or this
            // throws FormatException.
            Console.WriteLine("I: " + message, arguments);
        }

        public static void Warning(string message, params object[] arguments)
        {
            Console.WriteLine("W: " + message, arguments);
        }

        public static void Error(string message, params object[] arguments)
        {
            Console.WriteLine("E: " + message, arguments);
        }
    }
}
