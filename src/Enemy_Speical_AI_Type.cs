/// <summary>
/// The third part of a spawn marker's name ("Enemy3_1_2") is parsed into this value, so AITypeN
/// is N.
/// </summary>
public enum Enemy_Speical_AI_Type
{
    Enemy_SpeicalAI_AIType1 = 1,
    Enemy_SpeicalAI_AIType2 = 2,
    Enemy_SpeicalAI_AIType3 = 3,
    Enemy_SpeicalAI_AIType4 = 4,
    Enemy_SpeicalAI_AIType5 = 5,
    Enemy_SpeicalAI_AIType6 = 6,
    Enemy_SpeicalAI_AIType7 = 7,
    Enemy_SpeicalAI_AIType8 = 8
}
