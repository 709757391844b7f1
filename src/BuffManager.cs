/*
 * Stores one numeric value per buff type and keeps running totals of coins, diamonds and sp. Reads
 * and writes go through the indexer, which creates the dictionary on first use and, for types
 * never set, gives a default value. AddCoin scales the amount by the coin buff read from
 * LevelManager.Instance.buffManager; diamonds and sp are added unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffEntity
{
    public BuffEntity(Buff_Type_Enum type, float value)
    {
        BuffType = type;
        Value = value;
    }

    public Buff_Type_Enum BuffType { get; set; }
    public float Value { get; set; }
}

public class BuffManager : MonoBehaviour {

    /// <summary>
    /// Null until the indexer's getter or setter runs for the first time; both of them create it.
    /// </summary>
    Dictionary<Buff_Type_Enum, BuffEntity> buffs;
    public float this[Buff_Type_Enum type]
    {
        get
        {
            float returnValue = 0;
            if (buffs == null)
            {
                buffs = new Dictionary<Buff_Type_Enum, BuffEntity>();
            }
            // For a type that was never set, damage, dodge and reload read 0, and coin, exp and
            // reward read 100. Any other enum value reads 0, because the switch has no default
            // case and returnValue starts at 0.
            if (!buffs.ContainsKey(type))
            {
                switch (type)
                {
                    case Buff_Type_Enum.E_Damage:
                    case Buff_Type_Enum.E_Dodge:
                    case Buff_Type_Enum.E_Reload:
                        returnValue = 0;
                        break;
                    case Buff_Type_Enum.E_Coin:
                    case Buff_Type_Enum.E_Exp:
                    case Buff_Type_Enum.E_Reward:
                        returnValue = 100;
                        break;
                }
                
            }
            else
            {
                returnValue = buffs[type].Value;
            }
            return returnValue;
        }
        set
        {
            if (buffs == null)
            {
                buffs = new Dictionary<Buff_Type_Enum, BuffEntity>();
            }
            // Setting a type that already has a value replaces its entity with a new one, so the
            // last write wins.
            if (!buffs.ContainsKey(type))
            {
                buffs.Add(type, new BuffEntity(type,value));
            }
            else
            {
                buffs[type] = new BuffEntity(type, value);
            }
        }
    }
    /// <summary>
    /// Coin can only change through AddCoin, since the setter is private.
    /// </summary>
    public int Coin { get; private set; }

    public void AddCoin(int coin)
    {
        // The coins are scaled by the percentage, then cut to whole coins: at 150, 10 coins
        // become 15; at 50 they become 5.
        this.Coin += (int)(coin * LevelManager.Instance.buffManager[Buff_Type_Enum.E_Coin] / 100f);
    }

    public int Diamond { get; private set; }

    public void AddDiamond(int diamond)
    {
        Diamond += diamond;
    }

    public int Sp { get; private set; }

    public void AddSp(int sp)
    {
        Sp += sp;
    }
}
