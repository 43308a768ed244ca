// Enemies on the run: drones come once the difficulty is high enough.
using UnityEngine;
using Xunit;

public class EnemyTests
{
    [Fact]
    public void ADroneSpawnsOnceTheDifficultyIsHighEnough()
    {
        using (Run run = new Run().Start())
        {
            RunbotPlayer robot = ObstacleTests.Running(run);
            Blackboard.Instance.saveData.goodPlayer = true;
            Assert.Null(Object.FindObjectOfType<FlyingEnemy>());
            GameMode.Instance.ChangeDifficulty(GameDirector.Instance.difficultyToSpawnEnemies);
            GameDirector.Instance.accumulatedProbabilityToSpawnEnemy = GameDirector.Instance.probabilityToSpawnEnemy;
            FlyingEnemy drone = null;
            for (int i = 0; i < 60 && drone == null; i++) { run.Commands("wait 0.1"); drone = Object.FindObjectOfType<FlyingEnemy>(); }
            Assert.NotNull(drone);
        }
    }
}
