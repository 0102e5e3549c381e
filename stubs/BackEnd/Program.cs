// Stand-in for the sw back end, which can't be had here: not the real server.
BackEnd.App.Build(args).Run();
