/*
 * Tests the vehicle group data-access service end to end against the shared database fixture. Each
 * test starts from emptied data, with a service built on the fixture's context factory. The tests
 * cover create and lookup, warnings for missing or soft-deleted groups, updates, bulk import, and
 * filtered, paged loading. Responses are checked through their `Data`, `IsWarning` and `Message`
 * values.
 */
using Prireto.Common.Core.Model.Pagination;
using Prireto.Onboarding.DataAccess.Domain;
using Prireto.Onboarding.DataAccess.PostgreSQL.Services;

namespace Prireto.Onboarding.DataAccess.Tests;

[Collection("database")]
public class VehicleGroupTests
{
    private readonly VehicleGroupDataAccessServices _service;

    public VehicleGroupTests(DatabaseFixture db)
    {
        db.Management.RemoveAllData();
        _service = new VehicleGroupDataAccessServices(db.Factory);
    }

    /// <summary>
    /// Returns the DTO from the create response, which carries the newly assigned Id.
    /// </summary>
    private async Task<VehicleGroupDto> CreateAsync(string name, string? description = null, bool isDeleted = false)
        => (await _service.CreateVehicleGroupAsync(new VehicleGroupDto { Name = name, Description = description, IsDeleted = isDeleted })).Data;

    /// <summary>
    /// Reduces a filtered load to group names in the order the service returns them, so tests can
    /// compare lists of names.
    /// </summary>
    private async Task<IEnumerable<string>> LoadAsync(VehicleGroupFilter filter)
        => (await _service.LoadVehicleGroupsAsync(filter)).Data.Items.Select(g => g.Name);

    [Fact]
    public async Task CreateVehicleGroupAsync_StoresItWithANewId_AndGetVehicleGroupByIdAsync_FindsIt()
    {
        var created = await CreateAsync("Trams", "City trams");

        var found = await _service.GetVehicleGroupByIdAsync(created.Id);

        Assert.True(created.Id > 0);
        Assert.False(found.IsWarning);
        Assert.Equal(("Trams", "City trams"), (found.Data.Name, found.Data.Description));
    }

    [Fact]
    public async Task GetVehicleGroupByIdAsync_WarnsWhenMissingOrDeleted()
    {
        var deleted = await CreateAsync("Old", isDeleted: true);

        // A soft-deleted id and the next id, which no group uses in this emptied store, must give
        // the same warning text.
        foreach (var id in new[] { deleted.Id, deleted.Id + 1 })
        {
            var response = await _service.GetVehicleGroupByIdAsync(id);
            Assert.True(response.IsWarning);
            Assert.Equal($"Vehicle group with ID {id} is not found.", response.Message);
        }
    }

    [Fact]
    public async Task UpdateVehicleGroupAsync_CopiesNameAndDescriptionAndSetsLastUpdate_OrWarnsWhenMissing()
    {
        var created = await CreateAsync("Trams", "City trams");

        // `Description` is set to null on purpose: the update must copy null over "City trams",
        // not keep the old value.
        await _service.UpdateVehicleGroupAsync(new VehicleGroupDto { Id = created.Id, Name = "Buses", Description = null });
        // An unknown id must produce a warning response rather than an exception.
        var missing = await _service.UpdateVehicleGroupAsync(new VehicleGroupDto { Id = created.Id + 1 });

        var stored = (await _service.GetVehicleGroupByIdAsync(created.Id)).Data;
        Assert.Equal(("Buses", null), (stored.Name, stored.Description));
        // `LastUpdate` must be a UTC time from the last minute, which shows the update set it.
        Assert.InRange(stored.LastUpdate!.Value, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
        Assert.Equal($"Vehicle group with ID {created.Id + 1} is not found.", missing.Message);
    }

    [Fact]
    public async Task ImportVehicleGroupsAsync_CopiesTheRowsInWithNewIds()
    {
        var rows = new[] { new VehicleGroupDto { Name = "Trams" }, new VehicleGroupDto { Name = "Buses", Description = "Night" } };

        // Rows are passed as an async stream, and `Data` is true when the import succeeded.
        Assert.True((await _service.ImportVehicleGroupsAsync(rows.ToAsyncEnumerable())).Data);

        var loaded = (await _service.LoadVehicleGroupsAsync()).Data.Items;
        // The load returns Buses before Trams, the reverse of the import order, because results
        // are sorted by name.
        Assert.Equal([("Buses", "Night"), ("Trams", null)], loaded.Select(g => (g.Name, g.Description)));
        Assert.True(loaded[0].Id > 0 && loaded[1].Id > 0 && loaded[0].Id != loaded[1].Id);
    }

    [Fact]
    public async Task LoadVehicleGroupsAsync_FiltersNameAndDescription_LeavesOutDeletedRows_AndPagesByName()
    {
        await CreateAsync("Trams", "City lines");
        await CreateAsync("Buses");
        await CreateAsync("Ferries", "Harbour lines");
        await CreateAsync("Archived", "City lines", isDeleted: true);

        // The name filter matches a case-insensitive substring: "TRAM" finds "Trams".
        Assert.Equal(["Trams"], await LoadAsync(new VehicleGroupFilter { Name = "TRAM" }));
        // Buses has no description, and Archived is soft-deleted, so only Ferries and Trams
        // contain "lines".
        Assert.Equal(["Ferries", "Trams"], await LoadAsync(new VehicleGroupFilter { Description = "lines" }));
        // Whitespace-only and empty filter values act as no filter, so every non-deleted group is
        // returned.
        Assert.Equal(["Buses", "Ferries", "Trams"], await LoadAsync(new VehicleGroupFilter { Name = " ", Description = "" }));
        // The three live names sort as Buses, Ferries, Trams. Page 2 with size 2 therefore holds
        // only Trams, and `TotalCount` counts all 3 matches, not just those on the page.
        var page = (await _service.LoadVehicleGroupsAsync(null, new PaginationParams { PageNumber = 2, PageSize = 2 })).Data;
        Assert.Equal((3, 2, 2), (page.TotalCount, page.PageNumber, page.PageSize));
        Assert.Equal(["Trams"], page.Items.Select(g => g.Name));
        // Both conditions must hold at once, and no group matches both, so the empty result comes
        // back as a warning.
        var none = await _service.LoadVehicleGroupsAsync(new VehicleGroupFilter { Name = "Trams", Description = "Harbour" });
        Assert.True(none.IsWarning);
        Assert.Equal("No vehicle groups found.", none.Message);
    }
}
