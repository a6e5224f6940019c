// Stand-in for the game's logon and realm servers (not available here): starts both on
// http://localhost:{LogonPort} (default 5002) and http://localhost:{RealmPort} (default 5003).
// Plain in-memory answers, no simulation; licences stay refused. See StubServer.cs.
using SIMDispatcher.Server;

await StubServer.Build(args).RunAsync();
