/*
 * Drives the enemies of the Level scene and checks what results. Most tests start play with
 * OkButton, then move the player or call EnemyAI methods directly. They read back Animator flags,
 * the NavMeshAgent destination, active objects, PlayerPrefs and Time.timeScale. Scenes.Wait
 * advances simulated time so that changes applied in later frames are visible before each assert.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// The enemies of the Level scene, started as play begins.
/// </summary>
public class EnemyTests : SceneTest
{
    /// <summary>
    /// Opening the scene alone leaves the objective screen up, and OkButton is what begins play, so
    /// tests that need active enemies start here.
    /// </summary>
    static EnemyAI StartPlay()
    {
        Scenes.Open("Level");
        GameStateManager.instance.OkButton();
        return Get<EnemyAI>("Enemy1");
    }

    /// <summary>
    /// Puts the player straight ahead along world +z at the given distance, then waits a tenth of a
    /// second so the enemy's distance check runs before the caller asserts.
    /// </summary>
    static void PutPlayer(EnemyAI enemy, float distance)
    {
        Scenes.Find("Player").transform.position = enemy.transform.position + new Vector3(0, 0, distance);
        Scenes.Wait(0.1f);
    }

    [Fact]
    public void EnemiesWalkChaseAndShootByDistance()
    {
        EnemyAI enemy = StartPlay();
        Animator anim = Get<Animator>("Enemy1");
        Vector3 start = enemy.transform.position;
        // After a second with the player far away, the enemy must be patrolling: the walk flag is
        // set and its position has changed.
        Scenes.Wait(1);
        Assert.True(enemy.canWalk && anim.GetBool("walk"));
        Assert.NotEqual(start, enemy.transform.position);
        // At 12 units the enemy chases, and its agent targets the player's exact position.
        PutPlayer(enemy, 12);
        Assert.True(enemy.canChase && anim.GetBool("run"));
        Assert.Equal(Scenes.Find("Player").transform.position, Get<NavMeshAgent>("Enemy1").destination);
        // At 5 units it stops to shoot with both movement flags off, and it must face the player
        // on +z, so forward.z is within 3 decimals of 1.
        PutPlayer(enemy, 5);
        Assert.True(enemy.canShoot);
        Assert.False(anim.GetBool("run") || anim.GetBool("walk"));
        Assert.Equal(1, enemy.transform.forward.z, 3);
        // Steps frame by frame up to the first shot so the count below starts at a shot; over the
        // next 150 frames exactly two frames see the shoot flag set.
        while (!anim.GetBool("shoot"))
        {
            Engine.Frame(Scenes.FrameLength);
        }
        int shots = 0;
        for (int i = 0; i < 150; i++)
        {
            Engine.Frame(Scenes.FrameLength);
            shots += anim.GetBool("shoot") ? 1 : 0;
        }
        Assert.Equal(2, shots);
    }

    [Fact]
    public void ShootFireFiresABulletToldItsShooterWithAMuzzleFlash()
    {
        EnemyAI enemy = StartPlay();
        // EnableSParticle turns on the muzzle light and emitter, and DisbleParticle turns both off
        // and stops the shot sound.
        enemy.EnableSParticle();
        Assert.True(Get<Light>("Enemy1.fireLight").enabled && Get<EllipsoidParticleEmitter>("Enemy1.particals").emit);
        enemy.ShootFire();
        // The bullet records the enemy's transform as its shooter and leaves at speed 20.
        GameObject bullet = Scenes.Find("Enemy1.bullet(Clone)");
        Assert.True(bullet.activeSelf);
        Assert.Same(enemy.transform, bullet.GetComponent<Bullet>().whoFires);
        Assert.Equal(20, bullet.GetComponent<Rigidbody>().velocity.magnitude, 3);
        Assert.True(Get<AudioSource>("Enemy1.source").isPlaying);
        enemy.DisbleParticle();
        Assert.False(Get<Light>("Enemy1.fireLight").enabled || Get<EllipsoidParticleEmitter>("Enemy1.particals").emit);
        Assert.False(Get<AudioSource>("Enemy1.source").isPlaying);
    }

    [Fact]
    public void AnEnemyStartedOnItsOwnChasesOnceShot()
    {
        Scenes.Open("Level");
        // Without OkButton, ShouldStartLevel alone sets shouldStart and finds the player, and
        // ActiveEnemy sends the enemy running at the player.
        EnemyAI enemy = Get<EnemyAI>("Enemy1");
        enemy.ShouldStartLevel();
        Assert.True(enemy.shouldStart);
        Assert.Same(Scenes.Find("Player"), enemy.player);
        enemy.ActiveEnemy();
        Scenes.Wait(0.1f);
        Assert.True(Get<Animator>("Enemy1").GetBool("run"));
        Assert.Equal(Scenes.Find("Player").transform.position, Get<NavMeshAgent>("Enemy1").destination);
    }

    [Fact]
    public void KillingEveryEnemyWinsTheLevel()
    {
        // Coins start at 10, so the 60 read at the end shows the level paid 50, which matches the
        // earned-cash text.
        PlayerPrefs.SetInt("Coins", 10);
        EnemyAI enemy = StartPlay();
        // 100 damage kills outright: one death sound, an empty bar, the death animation, and the
        // script, agent and collider all disabled.
        enemy.UpdateEnemeyHealth(100);
        Scenes.Wait(0.1f);
        Assert.Single(Get<AudioSource>("Enemy1.Enemeysource").played);
        Assert.Equal(0, Get<UnityEngine.UI.Slider>("Enemy1.healthBar").value);
        Assert.True(Get<Animator>("Enemy1").GetBool("death"));
        Assert.False(enemy.enabled || Get<NavMeshAgent>("Enemy1").enabled || Get<CapsuleCollider>("Enemy1").enabled);
        Assert.False(Active("Enemy1.healthRoot"));
        // The body is deactivated after about four seconds, and one of two enemies dead must not
        // complete the level.
        Scenes.Wait(4);
        Assert.False(Active("Enemy1"));
        Assert.False(Active("levelCompletedScreen"));
        // Enemy2 is the last one alive, so its death shows the completed screen and sets timeScale
        // to 0.
        Get<EnemyAI>("Enemy2").UpdateEnemeyHealth(100);
        Scenes.Wait(0.1f);
        Assert.True(Active("levelCompletedScreen"));
        Assert.Equal(60, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("Cash earned : 50", Text("currentEarnedCash"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void AnEnemyDiesBelowOneHealthAndCountsOnce()
    {
        EnemyAI enemy = StartPlay();
        // Starting health is above 99 and at most 100, so after 99.5 damage less than one point
        // remains, and that already counts as dead.
        enemy.UpdateEnemeyHealth(99);
        Scenes.Wait(0.1f);
        Assert.False(enemy.isDead);
        enemy.UpdateEnemeyHealth(0.5f);
        Scenes.Wait(0.1f);
        Assert.True(enemy.isDead);
        // Damage to a dead enemy must not count a second kill; with Enemy2 alive, a double count
        // would complete the level.
        enemy.UpdateEnemeyHealth(10);
        Scenes.Wait(0.1f);
        Assert.False(Active("levelCompletedScreen"));
    }

    [Fact]
    public void ThePlayersDeathStopsTheEnemies()
    {
        EnemyAI enemy = StartPlay();
        Animator anim = Get<Animator>("Enemy1");
        // idle is cleared first so that the later true can only come from the player's death.
        anim.SetBool("idle", false);
        EnemyManager.instance.PlayerIsDead();
        // PlayerIsDead stops the enemies at once, but idle comes back only after a delay of
        // between 0.1 and 0.3 seconds.
        Assert.False(enemy.shouldStart || enemy.canWalk);
        Scenes.Wait(0.1f);
        Assert.False(anim.GetBool("idle"));
        Scenes.Wait(0.2f);
        Assert.True(anim.GetBool("idle"));
    }
}
