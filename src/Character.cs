using UnityEngine;

public class Character : MonoBehaviour
{
    public bool isSpecialBot;
    public int gravityDirection = 1;
    public PlayerInfo info;
    public AbilityHandler abilityHandler;
    public CharacterSettings config;
    public int currentMana;
    public float currentStamina;
    public int currentDistance;

    void Awake()
    {
        info = GetComponent<PlayerInfo>();
        abilityHandler = GetComponentsInChildren<AbilityHandler>(true)[0];
        config = Singleton<SettingsManager>.Instance.characterSettings;
        currentMana = config.ManaCharges;
        currentStamina = config.stamina;
    }

    /// <summary>
    /// Stamina comes back over time. The local player's distance is the way covered along the
    /// checkpoints; the others' distances come with their data.
    /// </summary>
    void Update()
    {
        currentStamina = Mathf.Min(config.stamina, currentStamina + config.restoreStaminaPerSecond * Time.deltaTime);

        var game = Singleton<GameManager>.Instance;
        var me = Singleton<NetworkingBase>.Instance.me;
        if (game != null && game.checkpointHandler != null && me != null && me.gameObject == gameObject)
        {
            currentDistance = (int)GetDistance(game.checkpointHandler);
        }
    }

    /// <summary>
    /// The length of the path through the checkpoints passed (laps included), less the way left
    /// to the next checkpoint.
    /// </summary>
    float GetDistance(CheckPointHandler handler)
    {
        var points = handler.checkPoints;
        int passed = (int)handler.GetCurrentLap() * points.Count + handler.GetCurrentCheckPoint();
        float distance = 0;
        for (int i = 1; i <= passed; i++)
        {
            distance += (points[i % points.Count].transform.position - points[(i - 1) % points.Count].transform.position).magnitude;
        }
        return distance - (points[passed % points.Count].transform.position - transform.position).magnitude;
    }

    public void ReceiveExplosion(Vector3 direction, float force)
    {
        knockedOutUntil = Time.time + config.knockedOutTimeInSeconds;
        explosionVelocity = direction * force;
    }

    public void BoostCharacter()
    {
        boostedUntil = Time.time + config.boostTime;
    }

    /// <summary>
    /// Left by ability hits and boosts for the movement to read.
    /// </summary>
    public float knockedOutUntil;
    public Vector3 explosionVelocity;
    public float boostedUntil;
}
