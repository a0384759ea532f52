// Replacement for the update server, which can't be had here: answers the app's update requests
// from the files in its data folder (--DataFolder, by default Data beside the program).
UpdateServer.UpdateServerApp.Create(args).Run();
