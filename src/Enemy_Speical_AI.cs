/// <summary>
/// The second part of a spawn marker's name ("Enemy3_1_2") is parsed into this value.
/// </summary>
public enum Enemy_Speical_AI
{
    Enemy_SpeicalAI_AIAction1 = 1,
    Fly = 2
}
