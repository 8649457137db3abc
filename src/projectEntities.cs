namespace pro
{
    using System.Configuration;
    using System.Data.Entity;
    using System.Data.Entity.Core.Common;
    using System.Data.SQLite;
    using System.Data.SQLite.EF6;
    using System.IO;

    public class SQLiteConfig : DbConfiguration
    {
        public SQLiteConfig()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
        }
    }

    [DbConfigurationType(typeof(SQLiteConfig))]
    public class projectEntities : DbContext
    {
        static readonly string ConnectionString = ConfigurationManager.ConnectionStrings["projectEntities"].ConnectionString;

        static projectEntities() { Database.SetInitializer<projectEntities>(null); }

        public projectEntities()
            : base(SQLiteFunctions.Open(ConnectionString), true)
        {
        }

        public DbSet<User> Users { get; set; }
        public DbSet<Post> Posts { get; set; }
        public DbSet<Friend> Friends { get; set; }
        public DbSet<Message> Messages { get; set; }
        public DbSet<Notification> Notifications { get; set; }
        public DbSet<Request> Requests { get; set; }

        // Creates the tables from the shipped schema where the database file lacks them.
        public static void EnsureCreated(string schemaSqlPath)
        {
            using (var c = new SQLiteConnection(ConnectionString))
            {
                c.Open();
                using (var cmd = c.CreateCommand())
                {
                    cmd.CommandText = File.ReadAllText(schemaSqlPath);
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
