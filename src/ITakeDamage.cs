/// <summary>
/// Anything that bullets, skills and explosions can hurt; they find it with GetComponent.
/// </summary>
public interface ITakeDamage
{
    void TakeDamage(float damage, DAMAGE_TYPE_ENUM damageType);
}
