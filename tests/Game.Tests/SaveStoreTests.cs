/*
 * Round-trip tests for xDataPrefs. Plain values and a serializable class instance are written to
 * named groups and saved. Fresh xDataFactory objects, built from the group name and
 * xDataPrefs.UniqueIdentifier, then read them back as a reload from the .dat files would. A second
 * test checks that a read must use the stored type.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class SaveStoreTests
{
    [Serializable]
    public class Profile
    {
        public string name;
        public int level;
        public List<float> scores = new List<float>();
    }

    [Fact]
    public void ValuesAndClassInstancesSurviveAReloadFromTheDatFiles()
    {
        World.Start();
        xDataPrefs.Set("J2", "coins", 125);
        xDataPrefs.Set("J2", "ratio", 0.5f);
        xDataPrefs.Set("J2", "vip", true);
        xDataPrefs.Set("J2", "name", "Ann");
        xDataPrefs.Set("J2", "gone", 1);
        // A removed key is absent after the reload, so its read below returns the −1 default.
        xDataPrefs.Remove("J2", "gone");
        xDataPrefs.SetClassInstance("J2Profile", new Profile { name = "Ann", level = 3, scores = { 1.5f } });
        xDataPrefs.SaveAll(true);

        xDataFactory reloaded = new xDataFactory("J2", xDataPrefs.UniqueIdentifier);
        Assert.Equal(125, reloaded.Get("coins", 0));
        Assert.Equal(0.5f, reloaded.Get("ratio", 0f));
        Assert.True(reloaded.Get("vip", false));
        Assert.Equal("Ann", reloaded.Get("name", ""));
        Assert.Equal(-1, reloaded.Get("gone", -1));
        Profile profile = new xDataFactory("J2Profile", xDataPrefs.UniqueIdentifier, typeof(Profile)).GetClassInstance<Profile>("J2Profile", null);
        Assert.Equal(3, profile.level);
        Assert.Equal(new List<float> { 1.5f }, profile.scores);
    }

    [Fact]
    public void AValueReadAsAnotherTypeGivesTheDefault()
    {
        World.Start();
        xDataPrefs.Set("J2", "count", 3);
        // An int stored under "count" and read as a long is expected to give the default 0L, not a
        // converted 3.
        Assert.Equal(0L, xDataPrefs.Get("J2", "count", 0L));
        Assert.Equal(3, xDataPrefs.Get("J2", "count", 0));
    }
}
