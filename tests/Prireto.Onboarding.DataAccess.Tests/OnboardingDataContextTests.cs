/*
 * Checks two data-context behaviours against the shared "database" fixture: each table's refresh
 * listener fires only for changes to its own table and stops once cancelled, and bulk UICC
 * property upserts insert new keys and update existing ones. xUnit builds a new instance for each
 * test, so the constructor's `RemoveAllData` call gives every test an empty store.
 * `WaitUntilAsync` polls for asynchronous effects instead of using one fixed sleep.
 */
using Microsoft.EntityFrameworkCore;
using Prireto.Onboarding.DataAccess.Domain;

namespace Prireto.Onboarding.DataAccess.Tests;

[Collection("database")]
public class OnboardingDataContextTests
{
    private readonly DatabaseFixture _db;

    public OnboardingDataContextTests(DatabaseFixture db)
    {
        _db = db;
        _db.Management.RemoveAllData();
    }

    private static async Task WaitUntilAsync(Func<Task<bool>> condition)
    {
        // Polls up to 100 times, 100 ms apart, so it gives up after roughly 10 seconds. On timeout
        // it returns without throwing, and the assertions that follow report the failure.
        for (var tries = 0; tries < 100 && !await condition(); tries++)
            await Task.Delay(100);
    }

    [Theory]
    [InlineData(0, "INSERT INTO onboarding.asset_type (short_name, concession, class, type) VALUES ('Flexity', 'North', 'Tram', '')")]
    [InlineData(1, "INSERT INTO onboarding.display_configuration DEFAULT VALUES")]
    [InlineData(2, "INSERT INTO onboarding.system_configuration (config_id) VALUES (7)")]
    public async Task RefreshAsync_CallsTheActionOnChangesToItsOwnTableOnly_UntilCancelled(int listener, string change)
    {
        var calls = new int[3];
        using var cancellation = new CancellationTokenSource();
        await using var context = _db.Factory.Create();
        var listeners = new[]
        {
            context.RefreshAssetTypeAsync(() => Interlocked.Increment(ref calls[0]), cancellation.Token),
            context.RefreshDisplayConfigurationAsync(() => Interlocked.Increment(ref calls[1]), cancellation.Token),
            context.RefreshSystemConfigurationAsync(() => Interlocked.Increment(ref calls[2]), cancellation.Token)
        };
        // `count(*)` is a PostgreSQL bigint, which is why the result is compared with `3L`.
        const string listening = "SELECT count(*) FROM pg_stat_activity WHERE query LIKE 'LISTEN %' AND state = 'idle'";
        // Waits until all three listeners are idle on a LISTEN before the change is made. Without
        // this wait, a notification sent before a subscription exists could be lost and the test
        // would fail at random.
        await WaitUntilAsync(async () => 3L.Equals(await _db.ScalarAsync(listening)));

        await _db.ScalarAsync(change);
        await WaitUntilAsync(() => Task.FromResult(calls[listener] > 0));
        // The extra 200 ms gives any wrongly triggered listener time to show its call before the
        // counts are checked.
        await Task.Delay(200);

        // The counts must match exactly. For listener 1 the expected counts are [0, 1, 0], so a
        // duplicate call or a call to another listener also fails.
        Assert.Equal(Enumerable.Range(0, 3).Select(i => i == listener ? 1 : 0), calls);
        cancellation.Cancel();
        // The wait is capped at 5 seconds, so a listener that ignores cancellation fails the next
        // assertion instead of hanging the test run.
        await Task.WhenAny(Task.WhenAll(listeners), Task.Delay(5000));
        Assert.All(listeners, l => Assert.True(l.IsCompleted));
    }

    [Fact]
    public async Task BulkUpsertUiccPropertiesAsync_InsertsNewKeysAndUpdatesExistingOnes()
    {
        UiccPropertyDto Property(int vehicleId, string name) => new() { VehicleId = vehicleId, DeviceType = "modem", Name = name };
        var first = new List<UiccPropertyDto> { Property(1, "iccid"), Property(1, "imsi") };
        var second = new List<UiccPropertyDto> { Property(1, "imsi"), Property(2, "iccid") };
        await using var context = _db.Factory.Create();

        await context.BulkUpsertUiccPropertiesAsync(first);
        // The short delay makes the second upsert's timestamp measurably later than the first's.
        await Task.Delay(10);
        await context.BulkUpsertUiccPropertiesAsync(second);
        // An empty batch must succeed and leave the stored rows unchanged.
        await context.BulkUpsertUiccPropertiesAsync([]);

        var stored = await context.UiccProperties.AsNoTracking().OrderBy(p => p.VehicleId).ThenBy(p => p.Name).ToListAsync();
        Assert.Equal([(1, "iccid"), (1, "imsi"), (2, "iccid")], stored.Select(p => (p.VehicleId, p.Name)));
        // The stored rows sort as (1,iccid), (1,imsi), (2,iccid). Row 0 was written only by the
        // first batch, so its `LastUpdate` must still equal the value on that batch's DTO.
        Assert.Equal(first[0].LastUpdate, stored[0].LastUpdate, TimeSpan.FromMilliseconds(1));
        Assert.Equal(second[0].LastUpdate, stored[1].LastUpdate, TimeSpan.FromMilliseconds(1));
        // Row 1, (1,imsi), appeared in both batches, so the second upsert must have moved its
        // timestamp past row 0's.
        Assert.True(stored[1].LastUpdate > stored[0].LastUpdate);
    }
}
