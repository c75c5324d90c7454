#:project ../src/MetaWebEx.csproj
// Usage: check.cs <installation folder> <minimum interface version>
using MetaWebEx;

string version = "none";
bool ok = false;

using (MetaWebExUpdater updater = new MetaWebExUpdater(args[0], "", Path.GetTempPath(), args[1]))
{
    // The installed copy first, then the downloaded one.
    ok = updater.CheckInstalledUpdate(ref version);
    Console.WriteLine("installed: " + ok + " " + version);
    version = "none";
    ok = updater.CheckDownloadedUpdate(ref version);
    Console.WriteLine("downloaded: " + ok + " " + version);
}
