// stubs/Host: the stand-in for the phone (shared/HOST.md). It starts the real App and shows the
// page on top as text; each line of standard input is one command.
using System;
using ElvaLin.Host;

Console.WriteLine("stubs/Host: the stand-in for the phone that ElvaLin runs on; pages are shown as text.");
Console.WriteLine("Commands: N (use thing N), N text (fill thing N), back, quit; an open alert takes a button's text.");
var phone = Phone.Start(Console.Out);
phone.Print();
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    Console.WriteLine("> " + line);
    phone.Execute(line);
    phone.Print();
}
