using System;

// The start: builds what the first scene would hold and reads typed commands from standard input.
public static class Program
{
    public static int Main()
    {
        Session session = new Session(Console.Out);
        session.Start();
        Console.WriteLine("started; commands: tap [x y], drag x1 y1 x2 y2, click <path>, key <name>, wait <s>, show, pause, resume, quit");
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!session.Exec(line)) return 0;
        session.Exec("quit");
        return 0;
    }
}
