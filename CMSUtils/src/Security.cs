using System;

namespace CMS.Utils
{
	// This class holds methods for securely storing passwords
	public class Security
	{
		// This key table has keys 
		// used for generating authentication token and for encrypting 
		// and decrypting email credentials.
		private const string m_sGenKeyTable = "REPLACE_WITH_KEY_TABLE";


		private const Int32 KTHDRSIZE = 6;
 
		// Extracts key at position index from the passed key table (sKeyTable).
		public static string
		ExtractKey(string sKeyTable, int iKeyID)
		{
			string kt = ""; // contains key extracted
			string s;

			s = sKeyTable.Substring(0, 2);
			string sLen = sKeyTable.Substring(2, 2);
			string sSepPos = sKeyTable.Substring(4, 2);
			int numKeys = HexStrToInt(s);
			int numAlloc = HexStrToInt(sLen);
			int keySepPos = HexStrToInt(sSepPos);

			// Only reads when all three header fields are positive and iKeyID is below the key
			// count; otherwise the empty string is returned.
			if (numKeys > 0 && numAlloc > 0 && keySepPos > 0 && iKeyID < numKeys)
			{
				int j = 0;
				int i;
				char ch = '.';
				do 
				{ 
					// Each char takes two positions and each row holds 1+numAlloc slots; for
					// example, iKeyID 1 with numAlloc 3 reads index 8, then 16.
					i = 2 * (iKeyID + j * (1+numAlloc));
					ch = sKeyTable[i+KTHDRSIZE];
					if (ch != '.') 
					{
						kt += ch;
					}
					j++; 
				} while (ch != '.');
			}

			return kt;
		}


		// Converts string to array of byte to be used for encryption
		public static byte[]
		ToByteArray(string sText)
		{
			int i, iLen = sText.Length;
			// One extra slot holds a zero byte, so a 31-char key gives 32 bytes and the 15-char IV
			// gives 16. The (byte) cast keeps only the low 8 bits of each char.
			byte[] bytes = new byte[iLen+1];

			for (i = 0; i < iLen; i++) 
			{
				bytes[i] = (byte) sText[i];
			}
			bytes[iLen] = (byte) 0;  // End of buffer

			return bytes;
		}


		// Converts hexadecimal string to integer
		private static int
		HexStrToInt(string sHexValue)
		{
			int number = 0;
			int j = sHexValue.Length;

			int power = 1;  // power of hex digit 
			for (int i = 0; i < j ; i++ ) 
			{
				number += System.Convert.ToByte(sHexValue.Substring(j-i-1,1), 16) * power;
				power <<= 1;
			}

			return number;
		}

		// Obtains the key by extracting it from key table
		public static string
		GetKey()
		{
			string sKey = ExtractKey(m_sGenKeyTable, 0);

			// Keys must be 31 chars long, so pad left with earlier chars
			// to make up 31 chars
			int iKeyLen = sKey.Length;
			// For example, a 20-char key gets its first 11 chars appended to reach 31. Keys under
			// 16 chars make Substring throw.
			if (iKeyLen < 31) 
			{
				int iExtra = 31-iKeyLen;
				sKey += sKey.Substring(0, iExtra);
				iKeyLen = sKey.Length;
			}
			else if (iKeyLen > 31) 
			{
				sKey = sKey.Substring(0, 31);
			}

			return sKey;
		}

		// Obtains the Initialization Vector (IV) by returning the const string
		public static string
		GetIV()
		{
			string sIV = "zero-1234567890"; // 15 chars long, max 16 OK

			return sIV;
		}

		// Secures the specified clear text by using the 
		// Rijndael AES encryption algorithm.
		public static string
		SecurePassword(string sPwdClearText)
		{
			string sKey = GetKey();
			string sIV = GetIV();
			byte[] bKey = ToByteArray(sKey);
			byte[] bIV = ToByteArray(sIV);
			// UnsecurePassword must build the same key and IV as here.
			string sSecuredPassword = CMS.Utils.Rij.EncryptBase64(bKey, bIV, sPwdClearText);

			return sSecuredPassword;
		}

		// Unsecures the secured password and returns it as string of clear text
		// chars. The secured password is produced by the method SecurePassword.
		public static string
		UnsecurePassword(string sSecuredPwd)
		{
			string sClearPwd = "";
			string sKey = GetKey();
			string sIV = GetIV();

			byte[] bKey = ToByteArray(sKey);
			byte[] bIV = ToByteArray(sIV);
			sClearPwd = CMS.Utils.Rij.DecryptBase64(bKey, bIV, sSecuredPwd);

			return sClearPwd;
		}
	}
}
