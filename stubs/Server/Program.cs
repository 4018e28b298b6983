// Stand-in for the game's servers (not them): the web services (sign-in check, pay order, voice files) and the
// game server (logins, chat, player and guild queries). Usage: Server [webPort] [gamePort]
int webPort = args.Length > 0 ? int.Parse(args[0]) : 8080;
int gamePort = args.Length > 1 ? int.Parse(args[1]) : 8081;
WebServer.Start(webPort, Path.Combine(Environment.CurrentDirectory, "server-data"));
new GameServer(gamePort);
Console.WriteLine("web on port " + webPort + ", game on port " + gamePort);
Thread.Sleep(Timeout.Infinite);
