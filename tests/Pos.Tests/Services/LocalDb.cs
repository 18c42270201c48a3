using Microsoft.EntityFrameworkCore;
using Pos.Helper;
using Pos.Services;

namespace Pos.Tests.Services;

/// <summary>The terminal's local database on a temporary SQLite file; <see cref="Open"/> again to read it back as after a restart.</summary>
public sealed class LocalDb : IDisposable
{
    private readonly string path = Path.Combine(Path.GetTempPath(), $"pos-test-{Guid.NewGuid():N}.db3");
    private readonly List<DalService> opened = [];

    public DalService Open()
    {
        var options = new DbContextOptionsBuilder<ApplicationDbContext>().UseSqlite($"Data Source={path};Pooling=False").Options;
        var dal = new DalService(new ApplicationDbContext(options));
        opened.Add(dal);
        return dal;
    }

    public void Dispose()
    {
        opened.ForEach(d => d.Dispose());
        File.Delete(path);
    }
}

/// <summary>The app's data folder (Preferences, SecureStorage, FileSystem.AppDataDirectory) is a temporary one for each test run.</summary>
internal static class TestDataFolder
{
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Use() =>
        Environment.SetEnvironmentVariable("POS_DATA_DIR", Path.Combine(Path.GetTempPath(), $"pos-tests-{Environment.ProcessId}"));
}
