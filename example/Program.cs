using System;

// The start: plays the scene, one typed command a line from standard input
Scene scene = new Scene();
string line;
// ReadLine gives null at the end of input, which ends the run.
while ((line = Console.ReadLine()) != null)
{
    scene.Run(line, Console.Out);
}
