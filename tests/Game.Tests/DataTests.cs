/*
 * Checks that database rows load into typed row classes. A table read comes back with fields
 * filled, and the first row's ID is not above the last's. Enum columns take a number or a name,
 * and a comma list fills a float array. A lookup that matches no row yields null.
 */
using Xunit;

public class DataTests
{
    [Fact]
    public void RowsAreMappedOntoRowClasses()
    {
        World.Start();
        MonsterProps[] monsters = DatabaseManager.GetAllByTable<MonsterProps>("MonsterProps");
        Assert.NotEmpty(monsters);
        Assert.True(monsters[0].ID <= monsters[monsters.Length - 1].ID);
        Assert.False(string.IsNullOrEmpty(monsters[0].Model));
        Assert.True(monsters[0].GroupHP[0] > 0);
    }

    [Fact]
    public void EnumsComeFromNumbersAndNames()
    {
        World.Start();
        MonsterProps[] rows = DatabaseManager.QuerySelectMany<MonsterProps>(
            "select 3 as WeaponType, '10,5' as HP union all select 'None', '7'");
        Assert.Equal((E_MonsterWeaponType)3, rows[0].WeaponType);
        Assert.Equal(E_MonsterWeaponType.None, rows[1].WeaponType);
        Assert.Equal(new[] { 10f, 5f }, rows[0].GroupHP);
        // "7" has one value, so the second slot of the two-entry array stays at zero.
        Assert.Equal(new[] { 7f, 0f }, rows[1].GroupHP);
    }

    [Fact]
    public void NoRowsGivesNull()
    {
        World.Start();
        Assert.Null(DatabaseManager.GetByIdAndTable<AllySkills>("no such id", "AllySkills"));
    }
}
