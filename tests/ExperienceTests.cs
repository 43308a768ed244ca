/*
 * Starts a game and checks its experience module's curve. Rank numbers start at 1, stop at 100 and
 * grow with experience. The experience for a level maps back to that rank. Progress between two
 * levels stays within 0 to 1.
 */
using Xunit;

public class ExperienceTests
{
    [Fact]
    public void RankAndLevelFollowTheExperienceCurve()
    {
        using (Run run = new Run().Start())
        {
            ExperienceModule xp = Blackboard.Instance.experienceModule;

            Assert.Equal(1f, xp.GetRankNumber(0f));
            Assert.Equal(100f, xp.GetRankNumber(xp.maxExperienceToMaxLevel * 2f));
            Assert.True(xp.GetRankNumber(50000f) < xp.GetRankNumber(100000f));

            float levelTen = xp.GetLevelExp(10f);
            Assert.InRange(xp.GetRank(levelTen), 9.5f, 10.5f);
            Assert.True(xp.GetLevelExp(11f) > levelTen);
            Assert.Equal(-1f, xp.GetLevelProgress(xp.maxExperienceToMaxLevel));
            float progress = xp.GetLevelProgress((xp.GetLevelExp(10f) + xp.GetLevelExp(11f)) / 2f);
            Assert.InRange(progress, 0f, 1f);
        }
    }
}
