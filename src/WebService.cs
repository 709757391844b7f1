/*
 * Copies the device unique identifier into the static macAddress field.
 */
using UnityEngine;

public class WebService : MonoBehaviour
{
    public static string macAddress = string.Empty;

    public static void GetDeviceMacAddress()
    {
        macAddress = SystemInfo.deviceUniqueIdentifier;
    }
}
