using System;
using System.Reflection;

namespace Stubs
{
    static class Program
    {
        static void Main()
        {
            var phone = new Phone(Assembly.Load("Obvevik.Droid"));
            phone.Start();
            string line;
            while (phone.Running && (line = Console.ReadLine()) != null)
                phone.Do(line);
            if (phone.Running)
                phone.Do("quit");
        }
    }
}
