/*
 * Static string helpers: an MD5 hex digest of a string's UTF-8 bytes, a random string of ASCII
 * letters from a cryptographic generator, and English ordinal suffixes for integers.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class Util
{
	public static string Md5Sum(string strToEncrypt)
	{
		UTF8Encoding ue = new UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);

		// hash it
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);

		// convert it
		string hashString = string.Empty;

		for (int i = 0; i < hashBytes.Length; i++)
			hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');

		return hashString.PadLeft(32, '0');
	}

    public static string buildRandomString(int size)
    {
        string output = string.Empty;
        RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();
        byte[] buffer = new byte[2];
        for (int i = 0; i < size; i++)
        {
            // Rejects bytes 234 and above because 234 is 9 * 26, which keeps the modulo below
            // uniform across the 26 letters.
            do
            {
                random.GetBytes(buffer);
            } while (buffer[0] >= 234);

            int ch = 65 + buffer[0] % 26;

            // The low bit of the second byte picks lowercase; adding 32 moves 'A'..'Z' to
            // 'a'..'z'.
            if ((buffer[1] & 1) == 1)
            {
                ch = ch + 32;
            }

            char c = Convert.ToChar(ch);
            output += c;
        }
        return output;
    }
    
    //PHP'S SHITTY STRING FUNCTIONS USED TO DO THIS SO MUCH EASIER.
    public static string getOrdinal(int n)
    {
        string ret = n.ToString();
        int temp = n % 10;

        // 11 to 19 take "th", so 112 gives "112th" while 21 gives "21st"; a negative n leaves a
        // negative remainder, so -1 gives "-1th".
        if (n % 100 > 10 && n % 100 < 20)
            return ret + "th";

        if (temp == 1)
            return ret + "st";

        if (temp == 2)
            return ret + "nd";

        if (temp == 3)
            return ret + "rd";

        return ret + "th";
    }
}
