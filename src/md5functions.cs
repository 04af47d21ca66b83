using System.Security.Cryptography;
using System.Text;
using UnityEngine;

[System.Serializable]
public partial class md5functions : MonoBehaviour
{
    // Lower-case hex MD5 of the UTF-8 text, as the web services check it.
    public static string Md5Sum(string strToEncrypt)
    {
        return System.Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt)));
    }
}
