/*
 * Static helpers shared across the game: UTF-8 file reads and writes, optionally passed through
 * EncryptTool, level curves that turn equipment levels into hit points, defence, evasion and
 * bullets, a weighted fight-point score, random stat growth for weapons on level-up, and text
 * formatting and parsing for times, colours, vectors and asset names. CalcRoleProperty looks up
 * the role's guns through LocalDataService, fills the role's stats from its four equipment levels
 * and then feeds them to CalcFightPoint. CalcEquipmentProperty repeats the same curves for a
 * single item. Apart from the dbFolder string, the class keeps no state of its own.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Tools
{
  public static string dbFolder = "dbFolder";
  public static string GetDeviceID()
  {
    return SystemInfo.deviceUniqueIdentifier;
  }

  /// <summary>
  /// Builds a Hashtable from alternating key, value arguments, e.g. CreateHash("speed", 2, "delay",
  /// 0.5f) gives keys "speed" and "delay". Each key is stored through ToString. An odd argument
  /// count reads past the end on the last pair, a null key throws on ToString, and a repeated key
  /// makes Hashtable.Add throw.
  /// </summary>
  public static Hashtable CreateHash(params object[] parmList)
  {
    Hashtable hash = new Hashtable ();
    for (int i = 0; i < parmList.Length; i+=2)
    {
      hash.Add(parmList [i].ToString(),parmList[i+1]);
    }
    return hash;
  }

  /// <summary>
  /// Returns the whole file decoded as UTF-8. A missing path raises an IOException before any
  /// stream opens; IOExceptions are rethrown to the caller and other exceptions pass straight
  /// through.
  /// </summary>
  public static string ReadStringFromFile(string path)
  {
    try {
      if (!File.Exists (path)) 
        throw new IOException ("File not exists!");
      
      string str;
      using (FileStream file = new FileStream (path, FileMode.Open))
      {
        StreamReader sr = new StreamReader (file, System.Text.Encoding.UTF8);
        str = sr.ReadToEnd ();
        sr.Close ();
        sr.Dispose ();
        file.Close ();
        file.Dispose ();
      }
      return str;

    } catch (IOException e) {
      throw e;
    }
  }

  public static string ReadDecryptStringFromFile(string path)
  {
    try {
      if (!File.Exists (path)) 
        throw new IOException ("File not exists!");

      string str;
      using (FileStream file = new FileStream (path, FileMode.Open))
      {
        StreamReader sr = new StreamReader (file, System.Text.Encoding.UTF8);
        str = sr.ReadToEnd ();
        sr.Close ();
        sr.Dispose ();
        file.Close ();
        file.Dispose ();
      }
      // The raw file text goes to EncryptTool.Decrypt and its result is returned, so this reads
      // files written by WriteEncryptStringToFile, which stores EncryptTool.Encrypt output.
      return EncryptTool.Decrypt(str);

    } catch (IOException e) {
      throw e;
    }
  }

  public static void WriteStringToFile(string path, string text)
  {
    try
    {
      // FileMode.Create makes a new file or truncates an existing one, so earlier contents are
      // replaced, not appended to.
      using (FileStream file = new FileStream (path, FileMode.Create))
      {
        StreamWriter sw = new StreamWriter (file, Encoding.UTF8);

        sw.Write (text);
        sw.Flush ();
        sw.Close ();
        sw.Dispose ();
        file.Close ();
        file.Dispose ();
      }
    }
    catch (IOException e)
    {
      throw e;
    }
  }

  public static void WriteEncryptStringToFile(string path, string text)
  {
    try
    {
      using (FileStream file = new FileStream (path, FileMode.Create))
      {
        StreamWriter sw = new StreamWriter (file, Encoding.UTF8);

        sw.Write (EncryptTool.Encrypt(text));
        sw.Flush ();
        sw.Close ();
        sw.Dispose ();
        file.Close ();
        file.Dispose ();
      }
    }
    catch (IOException e)
    {
      throw e;
    }
  }

  /// <summary>
  /// Weighted sum floored to an int: each hand's attack times its ratio, with the right hand
  /// weighted by a further 0.3, then def ×200, hp ×1, cri ×25, evd ×300 and atkspeed ×50. Example:
  /// left 100 and right 50 at ratio 1, def 80, hp 960, the rest 0, gives 100 + 15 + 16000 + 960 =
  /// 17075.
  /// </summary>
  public static int CalcFightPoint(float lefthandatk,float lefthandatkratio,float righthandatk,float righthandatkratio,float def,float hp,float cri,float evd,float atkspeed)
  {
    return Mathf.FloorToInt (lefthandatk * lefthandatkratio * 1f + righthandatk * righthandatkratio * 0.3f + def * 200 + hp * 1 + cri * 25 + evd * 300 + atkspeed * 50);
  }

  /// <summary>
  /// Overwrites the role's hp, def, evd, bullet and fightpoint from its four equipment levels and
  /// returns the same object. equipment1 and equipment2 assign hp and def; equipment3 and
  /// equipment4 then add bonuses onto them, so this order must hold. A gun id with no record adds 0
  /// attack and crit.
  /// </summary>
  public static DyRole CalcRoleProperty(DyRole dyRole)
  {
    DyGun primary = LocalDataService.GetDyGunById (dyRole.primarygun_id);
    DyGun assistant = LocalDataService.GetDyGunById (dyRole.assistantgun_id);

    // Level curve: 0 gives a flat base; from 1 to 21 the value doubles every 5 levels starting at
    // 1020 and rises linearly inside each band; above 21 it is 1600 plus 320 per level over 21.
    // Example: level 4 is 1020 × 1.6 = 1632, level 6 is 2040, level 26 is 3200.
    if (dyRole.equipment1 == 0)
    {
      dyRole.hp = 800;
    }
    else if(dyRole.equipment1 <= 21)
    {
      // Levels 1, 6, 11, 16 and 21 start a band and use the pure power of two; the other branch
      // gives the same number there because the fractional part is 0.
      if (dyRole.equipment1 == 1 || dyRole.equipment1 == 6 || dyRole.equipment1 == 11 || dyRole.equipment1 == 16 || dyRole.equipment1 == 21)
      {
        dyRole.hp = (int)(1020 * Mathf.Pow (2, (dyRole.equipment1 - 1f) / 5));
      }
      else
      {
        dyRole.hp = (int)(Mathf.Pow (2, Mathf.Floor ((dyRole.equipment1 - 1f) / 5)) * 1020 * (((dyRole.equipment1 - 1f) / 5) - Mathf.Floor ((dyRole.equipment1 - 1f) / 5) + 1));
      }
    }
    else
    {
      dyRole.hp = (int)(1600 * ((dyRole.equipment1 - 21f) / 5 + 1));
    }

    if (dyRole.equipment2 == 0)
    {
      dyRole.def = 80;
    }
    else if(dyRole.equipment2 <= 21)
    {
      if (dyRole.equipment2 == 1 || dyRole.equipment2 == 6 || dyRole.equipment2 == 11 || dyRole.equipment2 == 16 || dyRole.equipment2 == 21)
      {
        dyRole.def = (int)(100 * Mathf.Pow (2, (dyRole.equipment2 - 1f) / 5));
      }
      else
      {
        dyRole.def = (int)(Mathf.Pow (2, Mathf.Floor ((dyRole.equipment2 - 1f) / 5)) * 100 * (((dyRole.equipment2 - 1f) / 5) - Mathf.Floor ((dyRole.equipment2 - 1f) / 5) + 1));
      }
    }
    else
    {
      dyRole.def = 1600 * ((dyRole.equipment2 - 21f) / 5 + 1);
    }

    // equipment3 sets evasion at 0.5 per level and adds 20% of the equipment1 hp curve, e.g. level
    // 0 adds 160, a fifth of 800.
    dyRole.evd = 0.5f * dyRole.equipment3;
    if (dyRole.equipment3 == 0)
    {
      dyRole.hp += 160;
    }
    else if(dyRole.equipment3 <= 21)
    {
      if (dyRole.equipment3 == 1 || dyRole.equipment3 == 6 || dyRole.equipment3 == 11 || dyRole.equipment3 == 16 || dyRole.equipment3 == 21)
      {
        dyRole.hp += (int)(1020 * Mathf.Pow (2, (dyRole.equipment3 - 1f) / 5) * 0.2f);
      }
      else
      {
        dyRole.hp += (int)(Mathf.Pow (2, Mathf.Floor ((dyRole.equipment3 - 1f) / 5)) * 1020 * (((dyRole.equipment3 - 1f) / 5) - Mathf.Floor ((dyRole.equipment3 - 1f) / 5) + 1) * 0.2f);
      }
    }
    else
    {
      dyRole.hp += (int)(1600 * ((dyRole.equipment3 - 21f) / 5 + 1) * 0.2f);
    }

    // equipment4 becomes the bullet stat, passed to CalcFightPoint as atkspeed, and adds 20% of
    // the equipment2 def curve, e.g. level 1 adds 20.
    dyRole.bullet = dyRole.equipment4;
    if (dyRole.equipment4 == 0)
    {
      dyRole.def += 16;
    }
    else if(dyRole.equipment4 <= 21)
    {
      if (dyRole.equipment4 == 1 || dyRole.equipment4 == 6 || dyRole.equipment4 == 11 || dyRole.equipment4 == 16 || dyRole.equipment4 == 21)
      {
        dyRole.def += (int)(100 * Mathf.Pow (2, (dyRole.equipment4 - 1f) / 5) * 0.2f);
      }
      else
      {
        dyRole.def += (int)(Mathf.Pow (2, Mathf.Floor ((dyRole.equipment4 - 1f) / 5)) * 100 * (((dyRole.equipment4 - 1f) / 5) - Mathf.Floor ((dyRole.equipment4 - 1f) / 5) + 1) * 0.2f);
      }
    }
    else
    {
      dyRole.def += (int)(1600 * ((dyRole.equipment4 - 21f) / 5 + 1) * 0.2f);
    }

    // Both gun attacks go in at ratio 1, so the assistant gun counts at 0.3; only the primary
    // gun's crit counts.
    dyRole.fightpoint = CalcFightPoint (primary == null ? 0f : primary.attackdamage, 1f, assistant == null ? 0f : assistant.attackdamage, 1f, dyRole.def, dyRole.hp, primary == null ? 0f : primary.criticalstrike, dyRole.evd, dyRole.bullet);

    return dyRole;
  }

  /// <summary>
  /// Applies the same curves to one item and returns two slots: type 1 gives [hp, 0], type 2 [def,
  /// 0], type 3 [evasion, hp bonus], type 4 [bullet, def bonus]. Any other type leaves both slots
  /// 0.
  /// </summary>
  public static float[] CalcEquipmentProperty(int type, int level)
  {
    float[] properties = new float[2];

    switch (type)
    {
    case 1:
      if (level == 0)
      {
        properties [0] = 800;
      }
      else if(level <= 21)
      {
        if (level == 1 || level == 6 || level == 11 || level == 16 || level == 21)
        {
          properties [0] = (int)(1020 * Mathf.Pow (2, (level - 1f) / 5));
        }
        else
        {
          properties [0] = (int)(Mathf.Pow (2, Mathf.Floor ((level - 1f) / 5)) * 1020 * (((level - 1f) / 5) - Mathf.Floor ((level - 1f) / 5) + 1));
        }
      }
      else
      {
        properties [0] = (int)(1600 * ((level - 21f) / 5 + 1));
      }
      properties [1] = 0;
      break;
    case 2:
      if (level == 0)
      {
        properties [0] = 80;
      }
      else if(level <= 21)
      {
        if (level == 1 || level == 6 || level == 11 || level == 16 || level == 21)
        {
          properties [0] = (int)(100 * Mathf.Pow (2, (level - 1f) / 5));
        }
        else
        {
          properties [0] = (int)(Mathf.Pow (2, Mathf.Floor ((level - 1f) / 5)) * 100 * (((level - 1f) / 5) - Mathf.Floor ((level - 1f) / 5) + 1));
        }
      }
      else
      {
        properties [0] = (int)(1600 * ((level - 21f) / 5 + 1));
      }
      properties [1] = 0;
      break;
    case 3:
      properties [0] = 0.5f * level;
      if (level == 0)
      {
        properties [1] = 160;
      }
      else if(level <= 21)
      {
        if (level == 1 || level == 6 || level == 11 || level == 16 || level == 21)
        {
          properties [1] = (int)(1020 * Mathf.Pow (2, (level - 1f) / 5) * 0.2f);
        }
        else
        {
          properties [1] = (int)(Mathf.Pow (2, Mathf.Floor ((level - 1f) / 5)) * 1020 * (((level - 1f) / 5) - Mathf.Floor ((level - 1f) / 5) + 1) * 0.2f);
        }
      }
      else
      {
        properties [1] = (int)(1600 * ((level - 21f) / 5 + 1) * 0.2f);
      }
      break;
    case 4:
      properties [0] = (float)level;
      if (level == 0)
      {
        properties [1] = 16;
      }
      else if(level <= 21)
      {
        if (level == 1 || level == 6 || level == 11 || level == 16 || level == 21)
        {
          properties [1] = (int)(100 * Mathf.Pow (2, (level - 1f) / 5) * 0.2f);
        }
        else
        {
          properties [1] = (int)(Mathf.Pow (2, Mathf.Floor ((level - 1f) / 5)) * 100 * (((level - 1f) / 5) - Mathf.Floor ((level - 1f) / 5) + 1) * 0.2f);
        }
      }
      else
      {
        properties [1] = (int)(1600 * ((level - 21f) / 5 + 1) * 0.2f);
      }
      break;
    }
    return properties;
  }

  /// <summary>
  /// Quality 2 and 3 have their own linear tables; every other quality uses the last one. Example:
  /// level 5 at quality 3 needs 135 + 4 × 32 = 263.
  /// </summary>
  public static int GetWeaponExpByLevelAndQuality(int level, int quality)
  {
    if (quality == 2)
    {
      return 85 + (level - 1) * 16;
    }
    else if (quality == 3)
    {
      return 135 + (level - 1) * 32;
    }
    else
    {
      return 160 + (level - 1) * 53;
    }
  }

  /// <summary>
  /// Each of the eight stats is multiplied by 1 plus a random entry of the gun's comma-separated
  /// string, then rounded to an int. Range(1, 4) excludes its upper bound and picks index 1, 2 or
  /// 3, so entry 0 is never used and each string needs at least four entries. Example: attack 100
  /// with picked entry 0.1 becomes 110. Each stat is rolled independently.
  /// </summary>
  public static void WeaponLevelUp(StGun stGun, DyGun dyGun)
  {
    string[] bounds = new string[4];
    /*
     * 1:attackdamage
     * 2:hitrating
     * 3:lethality
     * 4:criticalstrike
     * 5:criticalstrikedamage
     * 6:bulletcount
     * 7:reloadtime
     * 8:stability
    */
    for (int i = 1; i < 9; i++)
    {
      switch (i)
      {
      case 1:
        bounds = stGun.attackdamage.Split (',');
        // The data is read invariant: its decimal point holds whatever the device's culture.
        dyGun.attackdamage = Mathf.RoundToInt(dyGun.attackdamage * (1 + float.Parse (bounds [UnityEngine.Random.Range (1, 4)], CultureInfo.InvariantCulture)));
        break;
      case 2:
        bounds = stGun.hitrating.Split (',');
        dyGun.hitrating = Mathf.RoundToInt(dyGun.hitrating * (1 + float.Parse (bounds [UnityEngine.Random.Range (1, 4)], CultureInfo.InvariantCulture)));
        break;
      case 3:
        bounds = stGun.lethality.Split (',');
        dyGun.lethality = Mathf.RoundToInt(dyGun.lethality * (1 + float.Parse (bounds [UnityEngine.Random.Range (1, 4)], CultureInfo.InvariantCulture)));
        break;
      case 4:
        bounds = stGun.criticalstrike.Split (',');
        dyGun.criticalstrike = Mathf.RoundToInt(dyGun.criticalstrike * (1 + float.Parse (bounds [UnityEngine.Random.Range (1, 4)], CultureInfo.InvariantCulture)));
        break;
      case 5:
        bounds = stGun.criticalstrikedamage.Split (',');
        dyGun.criticalstrikedamage = Mathf.RoundToInt(dyGun.criticalstrikedamage * (1 + float.Parse (bounds [UnityEngine.Random.Range (1, 4)], CultureInfo.InvariantCulture)));
        break;
      case 6:
        bounds = stGun.bulletcount.Split (',');
        dyGun.bulletcount = Mathf.RoundToInt(dyGun.bulletcount * (1 + float.Parse (bounds [UnityEngine.Random.Range (1, 4)], CultureInfo.InvariantCulture)));
        break;
      case 7:
        bounds = stGun.reloadtime.Split (',');
        dyGun.reloadtime = Mathf.RoundToInt(dyGun.reloadtime * (1 + float.Parse (bounds [UnityEngine.Random.Range (1, 4)], CultureInfo.InvariantCulture)));
        break;
      case 8:
        bounds = stGun.stability.Split (',');
        dyGun.stability = Mathf.RoundToInt(dyGun.stability * (1 + float.Parse (bounds [UnityEngine.Random.Range (1, 4)], CultureInfo.InvariantCulture)));
        break;
      }
    }
  }

  /// <summary>
  /// Minutes are not wrapped into hours: 3725 seconds gives "62:05". Each part gets a leading zero
  /// below 10.
  /// </summary>
  public static string FormatSecondsToMMSS(int seconds)
  {
    string mm = seconds / 60 >= 0 && seconds / 60 < 10 ? "0" + (seconds / 60).ToString () : (seconds / 60).ToString ();
    string ss = seconds % 60 >= 0 && seconds % 60 < 10 ? "0" + (seconds % 60).ToString () : (seconds % 60).ToString ();
    return mm + ":" + ss;
  }

  /// <summary>
  /// Example: 3725 gives hours "01"; minutes come from the seconds left after parsing that padded
  /// hour back, (3725 − 3600) / 60 = 2, shown as "02"; seconds 5 become "05", giving "01:02:05".
  /// </summary>
  public static string ParseSecondsToHHMMSS(int seconds)
  {
    string hh = string.Empty, mm = string.Empty, ss = string.Empty;

    hh = seconds / 3600 >= 10 ? (seconds / 3600).ToString () : "0" + (seconds / 3600).ToString ();
    mm = (seconds - 3600 * int.Parse (hh)) / 60 >= 10 ? ((seconds - 3600 * int.Parse (hh)) / 60).ToString () : "0" + ((seconds - 3600 * int.Parse (hh)) / 60).ToString ();
    ss = seconds % 60 >= 10 ? (seconds % 60).ToString () : "0" + (seconds % 60).ToString ();

    return hh + ":" + mm + ":" + ss;
  }

  /// <summary>
  /// Expects "r,g,b" in 0–255, e.g. "255,128,0" gives (1, about 0.502, 0); parts past the third are
  /// ignored and alpha is 1.
  /// </summary>
  public static Color ParseStringToColor (string s)
  {
    string[] color = s.Split (',');
    return new Color (float.Parse(color [0], CultureInfo.InvariantCulture) / 255f, float.Parse(color [1], CultureInfo.InvariantCulture) / 255f, float.Parse(color [2], CultureInfo.InvariantCulture) / 255f);
  }

  /// <summary>
  /// Expects at least three comma-separated invariant-culture numbers; extra parts are ignored.
  /// </summary>
  public static Vector3 ParseStringToVector3 (string s)
  {
    string[] parts = s.Split (',');
    return new Vector3 (float.Parse (parts [0], CultureInfo.InvariantCulture), float.Parse (parts [1], CultureInfo.InvariantCulture), float.Parse (parts [2], CultureInfo.InvariantCulture));
  }

  /// <summary>
  /// Pads 100 − id to three digits: id 95 gives "005", id 58 gives "042".
  /// </summary>
  public static string FormatMaterialName(int id)
  {
    return 100 - id >= 10 ? "0" + (100 - id).ToString () : "00" + (100 - id).ToString ();
  }

  /// <summary>
  /// Prefixes the padded 100 − id with 5 − quality, e.g. quality 3 and id 95 give "2005".
  /// FormatWeaponName builds the same pattern from a gun.
  /// </summary>
  public static string FormatMaterialName(StMaterial stMaterial)
  {
    return 100 - stMaterial.id >= 10 ? (5 - stMaterial.quality).ToString () + "0" + (100 - stMaterial.id).ToString () : (5 - stMaterial.quality).ToString () + "00" + (100 - stMaterial.id).ToString ();
  }

  public static string FormatWeaponName(StGun stGun)
  {
    return 100 - stGun.id >= 10 ? (5 - stGun.quality).ToString () + "0" + (100 - stGun.id).ToString () : (5 - stGun.quality).ToString () + "00" + (100 - stGun.id).ToString ();
  }

  /// <summary>
  /// Rounds half up at the given number of decimals by adding 0.5 at the scaled position and
  /// flooring, e.g. Round(1.26, 1): 12.6 + 0.5 = 13.1, floored to 13, then 1.3.
  /// </summary>
  public static double Round (double value, int digit)
  {
    double multiple = Math.Pow(10, digit);
    double semiResult = value * multiple + 0.5;  
    double floor = Math.Floor(semiResult);  
    return floor / multiple;  
  }
}
