using System;

namespace EvneTec.Host
{
    // Starts the app as a phone would, then reads typed actions from standard input, printing the page after each.
    public static class Program
    {
        public static void Main()
        {
            using (var activity = new MainActivity(MainActivity.DataFolder))
            {
                activity.Start();
                Console.WriteLine(activity.Show());
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                        continue;
                    try
                    {
                        Console.WriteLine(activity.Do(line));
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("error: " + ex.Message);
                    }
                }
            }
        }
    }
}
