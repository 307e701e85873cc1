/*
 * Reads the config shipped beside the program, optionally replaces its port with the first
 * argument, opens the bus through OptClient and prints what Open returns. Each input line is split
 * on spaces. The first word picks a module through Factory and is also set as PortArgs.TypeName,
 * and the second chooses Read or Write. Field turns missing or "-" words into null, Reserve turns
 * four comma-separated numbers into a PID, and Show formats a read result. An exception in one
 * command is printed and the loop goes on, and end of input ends the program.
 */
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.Model.Dao;
using LANVAFEN.Service.ServerClient;
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Example
{
    /// <summary>
    /// Opens the bus of the shipped config, then drives the modules by commands read from
    /// standard input, one a line:
    ///   TypeName read [ReadWay]
    ///   TypeName write WriteWay|- [Distance] [Reserve] [ManualOrAuto]     ("-" leaves a field unset)
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var config = new ReadConfigUtil(Path.Combine(AppContext.BaseDirectory, "ServerClientConfig.xml"));
            // A port given on the command line replaces the config's Port, and every other setting
            // stays as read from the XML.
            if (args.Length > 0) config.Port = args[0];
            var client = new OptClient(config);
            // The result of Open is only printed: the loop below runs whether or not the bus
            // opened.
            Console.WriteLine(client.Open());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // Lines with fewer than two words, empty ones included, are skipped without a
                // message.
                if (words.Length < 2) continue;
                try
                {
                    var portArgs = new PortArgs { TypeName = words[0] };
                    // Factory is called before the second word is checked, so anything it throws
                    // is printed by the catch below even for a bad command word.
                    OptClient module = client.Factory(words[0]);
                    if (words[1] == "read")
                    {
                        // For example, "MotorX read OriginalPosition" sets ReadWay to
                        // OriginalPosition, and "MotorX read" leaves it null.
                        portArgs.ReadWay = Field(words, 2);
                        Console.WriteLine(Show((object)module.Read(portArgs)));
                    }
                    else if (words[1] == "write")
                    {
                        // Enum.Parse is case-sensitive and also accepts a number, and an unknown
                        // name throws ArgumentException.
                        if (Field(words, 2) is string way) portArgs.WriteWay = Enum.Parse<WriteWay>(way);
                        // With the invariant culture, "-2000" parses but "2,000" throws
                        // FormatException.
                        if (Field(words, 3) is string distance) portArgs.Distance = long.Parse(distance, CultureInfo.InvariantCulture);
                        if (Field(words, 4) is string reserve) portArgs.Reserve = Reserve(reserve);
                        // Passed as typed, for example Manual or Auto for Dissolve's InPosition,
                        // or null when absent or "-".
                        portArgs.ManualOrAuto = Field(words, 5);
                        Console.WriteLine(module.Write(portArgs));
                    }
                    else Console.WriteLine($"neither read nor write: {words[1]}");
                }
                catch (Exception ex)
                {
                    // Only the message is shown, so a parse error or a module error leaves the
                    // loop running.
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// The word at an index, or null where it is missing or "-".
        /// </summary>
        private static string Field(string[] words, int index) =>
            index < words.Length && words[index] != "-" ? words[index] : null;

        /// <summary>
        /// Four comma-separated numbers are a PID (Pb,Ti,Td,TiDeft); anything else stays text.
        /// </summary>
        private static object Reserve(string text)
        {
            string[] parts = text.Split(',');
            // Example: "10.5,120,30,0.5" gives Ratio 10.5, Integral 120, Differential 30 and
            // DifferentialDeafult 0.5, while "R25" (one part) or "1,2" (two parts) is passed on as
            // the string; a non-integer in the second or third part throws.
            if (parts.Length != 4) return text;
            return new PID
            {
                Ratio = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Integral = int.Parse(parts[1], CultureInfo.InvariantCulture),
                Differential = int.Parse(parts[2], CultureInfo.InvariantCulture),
                DifferentialDeafult = double.Parse(parts[3], CultureInfo.InvariantCulture),
            };
        }

        /// <summary>
        /// A dictionary prints its pairs in enumeration order, for example keys A and B with values
        /// 1 and 2 give "A 1 B 2", and a char array prints as its characters.
        /// </summary>
        private static string Show(object value) => value switch
        {
            null => "null",
            char[] chars => new string(chars),
            IDictionary pairs => string.Join(" ", pairs.Keys.Cast<object>().Select(key => $"{key} {pairs[key]}")),
            _ => value.ToString(),
        };
    }
}
