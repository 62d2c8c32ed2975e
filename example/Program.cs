using System;

// The start: builds the scene, runs frames until the lobby shows, prints the screen, then reads
// commands from standard input until `quit` or its end.
Host.Start();
Console.WriteLine(Host.Show());
string line;
while ((line = Console.ReadLine()) != null)
{
    var output = Host.Command(line);
    if (output == null)
    {
        break;
    }
    Console.WriteLine(output);
}
