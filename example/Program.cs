/*
 * Reads an XML config file and, by the first argument, loads it into an encoder or client helper,
 * then prints the helper's regenerated XML and a JSON export of the raw file text.
 */
using System;
using System.IO;

namespace Melledor.StreamingServer.Common.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Anything but exactly two arguments with a known mode exits with code 1 before any
            // file is read.
            if (args.Length != 2 || (args[0] != "encoder" && args[0] != "client"))
            {
                Console.Error.WriteLine("usage: encoder|client FILE");
                return 1;
            }
            string xml = File.ReadAllText(args[1]);
            if (args[0] == "encoder")
            {
                MobileEncoderConfigHelper helper = new MobileEncoderConfigHelper();
                helper.ImportConfigFromXml(xml);
                Console.WriteLine(helper.GenerateConfigXml());
                Console.WriteLine(MobileEncoderConfigHelper.ExportToJSON(xml));
            }
            else
            {
                MobileClientConfigHelper helper = new MobileClientConfigHelper();
                helper.ImportConfigFromXml(xml);
                Console.WriteLine(helper.GenerateConfigXml());
                Console.WriteLine(MobileClientConfigHelper.ExportToJSON(xml));
            }
            return 0;
        }
    }
}
