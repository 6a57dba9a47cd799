using UnityEngine;

/// <summary>
/// Holds every setting, kept across scenes. The sheets fill it at start-up; energySettings and
/// inputSettings are the components on its children.
/// </summary>
public class SettingsManager : Singleton<SettingsManager>
{
    public AbilitySettings abilitySettings = new AbilitySettings();
    public ResourcesSettings resources = new ResourcesSettings();
    public RoomSettings roomSettings = new RoomSettings();
    public GameModeSettings gameModeSettings = new GameModeSettings();
    public CharacterSettings characterSettings = new CharacterSettings();
    public GameEnergySettings energySettings;
    public InputSettings inputSettings;
    public ProductsSettings products = new ProductsSettings();
    public LanguageSettings language = new LanguageSettings();
    public AISettings AISettings = new AISettings();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
