// The example: Unity's host part as a console program. Type commands, one a line (see README).
using System;

Console.OutputEncoding = System.Text.Encoding.UTF8;
Host.Start();
Console.Write(Host.Screen());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    Console.WriteLine("> " + line.Trim());
    Console.WriteLine(Host.Run(line).TrimEnd());
}
