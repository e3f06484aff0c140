/*
 * Runs the Phone as a console loop: prints the first screen, then reads one command per line until
 * end of input or quit, skipping blank lines and printing each screen or an ERROR line.
 */
using System;

namespace Connect.Driver.Host
{
    public static class Program
    {
        public static void Main()
        {
            var phone = new Phone();
            Console.WriteLine(phone.Screen());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length == 0)
                    continue;
                try
                {
                    Console.WriteLine(phone.Do(line));
                }
                catch (Exception e)
                {
                    Console.WriteLine("ERROR " + e.Message);
                }
            }
        }
    }
}
