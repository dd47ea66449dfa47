using UnityEngine;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests {

    [Fact]
    public void J17_LevelUpCountsUnlockedLevels() {
        PlayerPrefs.DeleteAll();
        GameGeneralController.LevelUp();
        GameGeneralController.LevelUp();
        Assert.Equal(2, GameGeneralController.GetLevel());
        Assert.Equal(2, PlayerPrefs.GetInt("levels"));
    }
}
