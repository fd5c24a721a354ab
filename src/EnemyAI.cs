/*
 * Drives one navmesh enemy through wander, chase and shoot states, chosen each frame from its
 * distance to the player, and then through a one-time death sequence. Update does nothing until
 * MyStart or ShouldStartLevel sets shouldStart. After that, each frame first sets the canWalk,
 * canChase and canShoot flags, then applies the matching agent speed, destination and animator
 * bools. Firing, muzzle effects and damage arrive through public methods called from other code.
 * UpdateEnemeyHealth sets isDead, and the next Update runs the death steps and reports the death
 * to EnemyManager.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class EnemyAI : MonoBehaviour
{
    Animator anim;
    NavMeshAgent agent;
    Vector3 point;
    /// <summary>
    /// Holds the result of the last RandomPoint call. FindAnyPoint loops until it is true.
    /// </summary>
    bool checkForRandomPoint = false;

    public GameObject player;
    /// <summary>
    /// Set once the death steps have run, after which Update skips all logic. isDead, by contrast,
    /// only asks for those steps to run.
    /// </summary>
    bool iamDead = false;

    [Header("Health")]
    [Space(2)]
    public GameObject healthRoot;
    public float maxHealth;
    float currentHealth;
    public Slider healthBar;

    [Header("States")]
    [Space(2)]
    public bool shouldStart = false;
    public bool canWalk = false;
    public bool canChase= false;
    public bool canShoot = false;
    public bool isDead = false;
    public bool shoudStart = false;
    /// <summary>
    /// While true, Update skips the walk and chase distance checks, so a chase forced by
    /// ActiveEnemy holds. The shoot range check still applies, and starting a shot clears the flag.
    /// </summary>
    public bool isPlayerShootMe = false;

    [Header("Muzzle Flash")]
    [Space(2)]
    public Light fireLight;
    public  EllipsoidParticleEmitter[] particals;

    [Header("Sounds Effects")]
    [Space(2)]
    public AudioSource source;
    public AudioClip clip;
    
    [Header("Shooting")]
    [Space(2)]
    [Range(0.4f, 2)]
    public float inAccuracy;
    /// <summary>
    /// Countdown in seconds. It drops every frame and is reset to fireRate when the shoot animation
    /// starts.
    /// </summary>
    float shootingTime;
    public float fireRate;
    public Rigidbody bullet;
    public GameObject bulletSpawner;
    public float bulletspeed;

    public AudioSource Enemeysource;
    public AudioClip[] Enmeyclip;

    [Header("Particle")]
    [Space(2)]
    public GameObject bloodEffect;

    [Header("State Values")]
    [Space(2)]
    public float distanceToNextPoint = 1;
    public float chaseDistance = 15.0f;
    public float shootDistance = 10.0f;
    public float shootingRange = 10;
    public float rangeOfFindingPoint = 10;
    public float walkSpeed = 1;
    public float chaseSpeed = 2;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();

        // The countdown starts full, so no shot can begin until fireRate seconds of frames have
        // passed.
        shootingTime = fireRate;

        currentHealth = maxHealth;
        source.clip = clip;
        healthBar.value = currentHealth;
    }

    public void MyStart()
    {
        // Uses anim and agent, which are fetched in Start, so Start must already have run. It also
        // picks the first wander point.
        shouldStart = true; canWalk = true; FindAnyPoint();
        agent.stoppingDistance = distanceToNextPoint;
        // All enemies take the one player set in EnemyManager.MyStart.
        player = EnemyManager.instance.player;

        anim.SetBool("idle", true);
    }

    // Update is called once per frame
    void Update()
    {
        if(!shouldStart)
        {
            return;
        }
        if (!iamDead)
        {
            if (!isPlayerShootMe)
            {
                // Distance bands: beyond chaseDistance the enemy wanders, between shootDistance
                // and chaseDistance it chases, and under shootDistance it shoots. With 15 and 10,
                // at 20 units it wanders, at 12 it chases, at 8 it shoots. At exactly 15 or 10
                // units, no band matches and the flags keep last frame's values.
                if (Vector3.Distance(transform.position, player.transform.position) > chaseDistance)
                {
                    canWalk = true;
                    canChase = false;
                    canShoot = false;

                }
                if(Vector3.Distance(transform.position , player.transform.position) < chaseDistance && Vector3.Distance(transform.position, player.transform.position) > shootDistance)
                {
                    canWalk = false;
                    canChase = true;
                    canShoot = false;
                }
            }          

            // Runs even while isPlayerShootMe is set, so coming close always switches to shooting.
            if(Vector3.Distance(transform.position , player.transform.position) < shootDistance)
            {
                canWalk = false;
                canChase = false;
                canShoot = true;
            }

            if (canWalk)
            {                
                agent.SetDestination(point);
                agent.speed = walkSpeed;
                anim.SetBool("walk", true);
                anim.SetBool("run", false);
                anim.SetBool("shoot", false);
                // Within 1 unit of the current wander point, a new point is chosen around the
                // enemy's present position.
                if (Vector3.Distance(transform.position, point) < 1)
                {
                    FindAnyPoint();
                }
            }
            else
            {
                anim.SetBool("walk", false);
            }
            if(canChase)
            {
                canWalk = false;
                agent.speed = chaseSpeed;
                anim.SetBool("run", true); 
                anim.SetBool("walk", false);
                anim.SetBool("shoot", false);
                anim.SetBool("idle", false);
                agent.SetDestination(player.transform.position);
            }
            if(canShoot)
            {
                canChase = false;
                // Makes the agent stop within shootingRange of its last destination.
                agent.stoppingDistance = shootingRange;
                anim.SetBool("run", false);
                anim.SetBool("walk", false);
                transform.LookAt(new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z));
                // Once the countdown has run out, the shoot bool starts the firing animation and
                // the timer restarts. Otherwise the enemy idles while facing the player. Clearing
                // isPlayerShootMe hands control back to the distance bands.
                if (shootingTime <= 0)
                {
                    anim.SetBool("shoot", true);
                    anim.SetBool("idle", false);
                    isPlayerShootMe = false;
                    shootingTime = fireRate;
                }
                else
                {
                    anim.SetBool("shoot", false);
                    anim.SetBool("idle", true);
                }
            }
            
            // Runs once: iamDead stops later frames and DisableComponents turns this script off,
            // so EnemyDead counts each enemy once. The 4 second delay lets the death animation
            // play before the object is deactivated.
            if(isDead)
            {
                iamDead = true;
                canWalk = false;
                canChase = false;
                canShoot = false;
                healthRoot.SetActive(false);
                anim.SetTrigger("death");
                DisableComponents();
                EnemyManager.instance.EnemyDead();
                Invoke("DeactivateEnemy", 4f);
            }
            // The timer keeps dropping in every state, so it can already be below zero when the
            // player enters shoot range, which gives an immediate shot.
            shootingTime -= Time.deltaTime;
            healthRoot.transform.LookAt(player.transform);
        }        
    }

    void DeactivateEnemy()
    {
        gameObject.SetActive(false);
    }

    public void ShootFire()
    {
        source.Play();
        // With inAccuracy 1, the aim point moves by x in [-1, 1] and y in [0, 0.5] along world
        // axes, with no z change.
        Vector3 direction = (player.transform.position + new Vector3(Random.Range(-inAccuracy, inAccuracy), Random.Range(0, inAccuracy / 2), 0)) - bulletSpawner.transform.position;
        Quaternion targetRotation = Quaternion.LookRotation(direction);
        bulletSpawner.transform.rotation = targetRotation;
        // The bullet spawns with the prefab's rotation, but the force uses the spawner's forward
        // direction, so the aim comes from the rotation set just above.
        Rigidbody firedBullet = Instantiate(bullet, bulletSpawner.transform.position, bullet.transform.rotation);
        // Passes the shooter's transform to the bullet.
        firedBullet.GetComponent<Bullet>().SetWhoFires(transform);
        firedBullet.AddForce(bulletSpawner.transform.forward * bulletspeed, ForceMode.Impulse);
    }

    public void EnableSParticle()
    {
        fireLight.enabled = true;
        foreach(EllipsoidParticleEmitter emit in particals)
        {
            emit.emit = true;
        }
    }

    /// <summary>
    /// Besides turning the muzzle light and emitters off, this stops the shot sound started by
    /// ShootFire.
    /// </summary>
    public void DisbleParticle()
    {
        source.Stop();
        fireLight.enabled = false;
        foreach (EllipsoidParticleEmitter emit in particals)
        {
            emit.emit = false;
        }
    }

    void FindAnyPoint()
    {
        checkForRandomPoint = false;

        // Repeats until RandomPoint reports success, which writes the found position into point.
        while(!checkForRandomPoint)
        {
            checkForRandomPoint = RandomPoint(transform.position, rangeOfFindingPoint, out point); 
        }
    }

    void DisableComponents()
    {
        // Turning this script off stops Update, so the death steps cannot repeat. Each of the
        // three collider types is turned off if present, so the body can no longer be hit.
        GetComponent<EnemyAI>().enabled = false;
        GetComponent<NavMeshAgent>().enabled = false;
        if (GetComponent<CapsuleCollider>())
        {
            GetComponent<CapsuleCollider>().enabled = false;
        }
        if (GetComponent<SphereCollider>())
        {
            GetComponent<SphereCollider>().enabled = false;
        }
        if (GetComponent<BoxCollider>())
        {
            GetComponent<BoxCollider>().enabled = false;
        }
    }

    bool RandomPoint(Vector3 center, float range, out Vector3 result)
    {
        // Makes up to 30 tries. Each picks a random point inside a sphere of radius range around
        // center and snaps it to the nearest navmesh position within 1 unit. If every try fails,
        // it returns false with a zero vector.
        for (int i = 0; i < 30; i++)
        {
            Vector3 randomPoint = center + Random.insideUnitSphere * range;
            NavMeshHit hit;
            if (NavMesh.SamplePosition(randomPoint, out hit, 1.0f, NavMesh.AllAreas))
            {
                result = hit.position;
                return true;
            }
        }
        result = Vector3.zero;
        return false;
    }

    public void UpdateEnemeyHealth(float healthToReduce)
    {
        // Damage applies only while health is above 0. A random hurt clip plays only if the
        // previous one has finished.
        if (currentHealth > 0)
        {
            currentHealth -= healthToReduce;
            if(!Enemeysource.isPlaying)
            {
                Enemeysource.PlayOneShot(Enmeyclip[Random.Range(0, Enmeyclip.Length)]);
            }
            healthBar.value = currentHealth;
        }
        // Death triggers below 1, not at 0. With maxHealth 100, four hits of 24.8 leave 0.8, which
        // counts as dead. isDead takes effect on the next Update.
        if (currentHealth < 1)
        {
            isDead = true;
        }
    }

    /// <summary>
    /// Starts the Update logic and finds the player by tag. It does not set canWalk or pick a
    /// wander point.
    /// </summary>
    public void ShouldStartLevel()
    {
        shouldStart = true;
        player = GameObject.FindGameObjectWithTag("Player");
    }

    /// <summary>
    /// Either branch forces a chase and sets isPlayerShootMe. Nothing changes only when canShoot
    /// and canChase are both already true.
    /// </summary>
    public void ActiveEnemy()
    {
        if(!canShoot)
        {
            isPlayerShootMe = true;
            canWalk = false;
            canChase = true;
        }
        if (!canChase)
        {
            isPlayerShootMe = true;
            canWalk = false;
            canChase = true;
        }
    }

    public void PlayerDead()
    {
        // Clearing shouldStart halts Update. The idle animation is set after a 0.25 second delay.
        shouldStart = false;
        canWalk = false;
        canChase = false;
        canShoot = false;

        Invoke("SetIdle", 0.25f);
    }

    void SetIdle()
    {
        anim.SetBool("idle", true);
    }
}
