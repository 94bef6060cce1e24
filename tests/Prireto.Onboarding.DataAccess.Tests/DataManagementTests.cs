using Prireto.Onboarding.DataAccess.Domain;
using Prireto.Onboarding.DataAccess.PostgreSQL.Services;

namespace Prireto.Onboarding.DataAccess.Tests;

[Collection("database")]
public class DataManagementTests
{
    private readonly DatabaseFixture _db;

    public DataManagementTests(DatabaseFixture db)
    {
        _db = db;
        _db.Management.RemoveAllData();
    }

    [Fact]
    public async Task RemoveAllStructures_DropsTheSchema_AndCreateAllStructures_MakesItAnew()
    {
        _db.Management.RemoveAllStructures();
        Assert.Equal(0L, await _db.ScalarAsync("SELECT count(*) FROM pg_namespace WHERE nspname = 'onboarding'"));

        _db.Management.CreateAllStructures();

        Assert.Equal(18L, await _db.ScalarAsync("SELECT count(*) FROM pg_tables WHERE schemaname = 'onboarding'"));
        Assert.Equal(3L, await _db.ScalarAsync("SELECT count(DISTINCT trigger_name) FROM information_schema.triggers WHERE trigger_schema = 'onboarding'"));
    }
}
