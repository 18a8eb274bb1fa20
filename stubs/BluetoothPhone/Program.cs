/*
 * The phone stand-in on its own (a device): a phone with the Bluetooth address given, listening on this
 * machine for the program's Bluetooth stand-in, driven from the console.
 */
using System;
using System.Linq;
using InTheHand.Net;

namespace BluetoothPhone
{
    public static class Program
    {
        private const string Usage = "ring <number> | text <number> <text, \\n between lines> | contact <number> <name> | call dialed|received|missed <number> | refuse | share | show | quit";

        public static int Main(string[] args)
        {
            if (args.Length < 1 || !BluetoothAddress.TryParse(args[0], out var address))
            {
                Console.Error.WriteLine("BluetoothPhone <Bluetooth address, e.g. 00:1A:7D:DA:71:13> [port]");
                return 2;
            }
            using var phone = new SimulatedPhone(address, args.Length > 1 ? int.Parse(args[1]) : 0).Start();
            Console.WriteLine($"Phone {address:C} listening: set SYREVAN_BLUETOOTH_PHONE={phone.Endpoint}");
            Console.WriteLine(Usage);
            string line;
            while ((line = Console.ReadLine()) != null && line != "quit")
            {
                var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                switch (words.FirstOrDefault())
                {
                    case "ring" when words.Length == 2:
                        phone.HandsFree.Ring(words[1]);
                        break;
                    case "text" when words.Length == 3:
                        phone.Receive(words[1], words[2].Replace("\\n", "\r\n"), DateTime.Now);
                        break;
                    case "contact" when words.Length == 3:
                        phone.AddContact(words[2], words[1]);
                        break;
                    case "call" when words.Length == 3:
                        phone.AddCall(words[1].ToUpperInvariant(), words[2], DateTime.Now);
                        break;
                    case "refuse":
                    case "share":
                        phone.Phonebook.RefusesPhonebook = words[0] == "refuse";
                        break;
                    case "show":
                        Console.WriteLine($"Call: {phone.HandsFree.CallNumber ?? "none"}");
                        lock (phone.Messages)
                            foreach (var message in phone.Messages.Messages)
                                Console.WriteLine($"{message.Folder} {message.Number}: {message.Text}");
                        break;
                    default:
                        Console.WriteLine(Usage);
                        break;
                }
            }
            return 0;
        }
    }
}
