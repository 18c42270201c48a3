using System.Text.Json;
using DBModel;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Maui.Storage;

namespace Pos.Helper
{
    /// <summary>
    /// The terminal's local database: SQLite, one file under <see cref="FileSystem.AppDataDirectory"/>.
    /// Holds what the DAL and the local services read and write: the station and payment-terminal settings, the printers,
    /// the signed-in user and the cart in progress.
    /// </summary>
    public class ApplicationDbContext : DbContext
    {
        public const string FileName = "pos.db3";

        public ApplicationDbContext()
        {
        }

        public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options) : base(options)
        {
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            if (!optionsBuilder.IsConfigured)
                optionsBuilder.UseSqlite($"Data Source={Path.Combine(FileSystem.AppDataDirectory, FileName)}");
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<StationSettingsTB>();
            modelBuilder.Entity<PosTerminalSettingsTB>();
            // The cart's order, the user's working role and a printer's virtual (kitchen) printer are read back after a reload, so they are kept as JSON.
            modelBuilder.Entity<PrinterTB>().Property(x => x.VirtualPrinter).HasConversion(v => ToJson(v), v => FromJson<VirtualPrinterDTO>(v), JsonComparer<VirtualPrinterDTO>());
            modelBuilder.Entity<ShoppingCartTB>().Property(x => x.Order).HasConversion(v => ToJson(v), v => FromJson<OrderDTO>(v), JsonComparer<OrderDTO>());
            modelBuilder.Entity<UserAuthenticationTB>().Property(x => x.SelectedRole).HasConversion(v => ToJson(v), v => FromJson<RoleDTO>(v), JsonComparer<RoleDTO>());

            // The rows are filled in part (as the server's DTOs are): whatever the CLR type lets be null may be null here.
            foreach (var property in modelBuilder.Model.GetEntityTypes().SelectMany(t => t.GetProperties()).Where(p => !p.IsKey() && !p.ClrType.IsValueType))
                property.IsNullable = true;
        }

        private static string ToJson<T>(T value) => JsonSerializer.Serialize(value);

        private static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json)!;

        // Compared by content, so a change made in place to the order is saved too.
        private static ValueComparer<T> JsonComparer<T>()
            => new((a, b) => ToJson(a) == ToJson(b), v => ToJson(v).GetHashCode(), v => FromJson<T>(ToJson(v)));
    }
}
