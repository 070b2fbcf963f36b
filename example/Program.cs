using System;
using Microsoft.Win32;
using PCComm;

namespace PCCommExample
{
    /// <summary>
    /// Usage: Example KEY [bb]. Creates KEY under HKEY_CURRENT_USER as the caller's activation
    /// would, creates the second activation set and prints its check.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            bool trybBlackBox = args.Length > 1;
            Registry.CurrentUser.CreateSubKey(args[0]).Close();
            ActivationHelper.CreateActivationSetAfterActivation(args[0], trybBlackBox);
            Console.WriteLine("Second activation OK: " + ActivationHelper.SecondActivationIsOK(args[0]));
        }
    }
}
