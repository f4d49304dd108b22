using System;

namespace VALVATOR.Example
{
    /// <summary>
    /// Starts the example screen and presses the controls named on the command line, in order;
    /// "vendor" runs the vendor pieces' example instead.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "vendor")
            {
                VendorExample.Run();
                return 0;
            }
            var screen = new ExampleScreen();
            PrintLog(screen);
            foreach (var control in args)
            {
                if (!screen.Press(control))
                {
                    Console.Error.WriteLine("No such control on the example screen: " + control);
                    return 1;
                }
                PrintLog(screen);
            }
            return 0;
        }

        private static void PrintLog(ExampleScreen screen)
        {
            foreach (var line in screen.TakeNewLogLines())
            {
                Console.WriteLine("[screen] " + line);
            }
        }
    }
}
