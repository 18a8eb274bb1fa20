/*
 * Answers one command-line query by reading the licence key or licensed options from a licensing
 * service client and writing the value to standard output with no trailing newline.
 */
using System;

using TobiiDynavox.HardwareLicensing.Client;

namespace SyreVan.Shared.HardwareLicensingServiceClient
{
    class Program
    {
        static void Main(string[] args)
        {
            // With no arguments the program exits silently, before any client is created.
            if ( args.Length < 1 )
            {
                return;
            }

            // The using block disposes the client even if reading a property throws.
            using (LicensingServiceClient licensingServiceClient = new LicensingServiceClient())
            {
                switch (args[0])
                {
                    case "GetLicenceKey":
                        Console.Write(licensingServiceClient.LicenseKey);
                        break; 
                    case "GetLicensedOptions":
                        Console.Write(licensingServiceClient.LicensedOptions);
                        break;
                    // Unrecognised commands print nothing.
                    default:
                        break;
                }
            }
        }
    }
}
