// The host's loop: builds the table, then clicks the button named on each line read and prints the table,
// until Exit or the end of input. An optional first argument seeds Random, so that a game can be replayed.
using System;
using UnityEngine;

if (args.Length > 0) {
    UnityEngine.Random.InitState(int.Parse(args[0]));
}
Table table = new Table();
Console.WriteLine(table.Show());
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    if (!table.Click(line.Trim())) {
        Console.WriteLine(line.Trim() + ": can't be clicked now");
    }
    Console.WriteLine("\n" + table.Show());
}
