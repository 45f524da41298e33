// Build step: for each NAME.sql in the folder given, makes NAME.sqlite3 beside it when it is
// missing or older than its SQL text.
using System;
using System.IO;
using SQLitePCL;

static class Program
{
    static int Main(string[] args)
    {
        Batteries_V2.Init();
        foreach (var sqlFile in Directory.GetFiles(args[0], "*.sql"))
        {
            var dbFile = Path.ChangeExtension(sqlFile, ".sqlite3");
            if (File.Exists(dbFile) && File.GetLastWriteTimeUtc(dbFile) >= File.GetLastWriteTimeUtc(sqlFile))
                continue;
            var building = dbFile + ".tmp";
            File.Delete(building);
            raw.sqlite3_open(building, out sqlite3 db);
            int rc = raw.sqlite3_exec(db, File.ReadAllText(sqlFile), null, null, out string error);
            raw.sqlite3_close(db);
            if (rc != raw.SQLITE_OK)
            {
                Console.Error.WriteLine(sqlFile + ": " + error);
                return 1;
            }
            File.Move(building, dbFile, true);
            Console.WriteLine("made " + dbFile);
        }
        return 0;
    }
}
