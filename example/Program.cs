// The example: builds the game's scene and runs it in real time, one command a line from standard input.
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

Scene.Build();
Engine.Frame();
var lines = new BlockingCollection<string>();
new Thread(() =>
{
    string line;
    while ((line = System.Console.ReadLine()) != null) lines.Add(line);
    lines.CompleteAdding();
}) { IsBackground = true }.Start();

void Frame()
{
    Engine.Frame();
    Thread.Sleep((int)(Time.deltaTime * 1000));
}

var host = new Host(Frame, System.Console.Out);
while (!lines.IsCompleted)
{
    if (lines.TryTake(out var command)) host.Run(command);
    else Frame();
}
