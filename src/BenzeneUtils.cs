/*
 * Collects crypto and utility helpers. HmacMd5 and AESEncrypt128 return hex through
 * Benzene.Byte2Hex, and AESDecrypt128 reads that hex back through Benzene.Hex2Byte, so the pair
 * round-trips only with the same key. The RSA pair uses OAEP padding with Base64 text.
 * ExportPublicKeyToPEMFormat hand-builds a DER public key with EncodeLength and
 * EncodeIntegerBigEndian and returns the Base64 of its PEM text. The remaining helpers generate
 * random strings, find a wired network adapter's MAC address and test LitJson objects for a key.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;

public class BenzeneUtils {
    /// <summary>
    /// The character pool for GenerateData; each character in it is equally likely per draw.
    /// </summary>
    private static readonly string DUMMY_STRING = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijlmnopqrstuvwxyz";

    // HMAC-MD5
    public static string HmacMd5(string key, string text) {
        // ASCIIEncoding turns any non-ASCII character in key or text into '?', so such inputs hash
        // as if they contained '?'.
        ASCIIEncoding encoding = new ASCIIEncoding();
        byte[] bytePublic = encoding.GetBytes(key);

        HMACMD5 hmacMD5 = new HMACMD5(bytePublic);

        byte[] byteText = encoding.GetBytes(text);
        byte[] byteHmacMd5 = hmacMD5.ComputeHash(byteText);

        string result = Benzene.Byte2Hex(byteHmacMd5);

        return result;
    }

    public static string AESEncrypt128(string key, string text) {
        UTF8Encoding utf8Encoder = new UTF8Encoding();

        RijndaelManaged rijndaelCipher = new RijndaelManaged();
        rijndaelCipher.Mode = CipherMode.CBC;
        rijndaelCipher.Padding = PaddingMode.PKCS7;
        rijndaelCipher.KeySize = 128;
        rijndaelCipher.BlockSize = 128;

        // The same bytes become both key and IV. With a 128-bit block the IV must be 16 bytes, so
        // key must encode to exactly 16 UTF-8 bytes. Other lengths throw here, outside the try
        // block.
        rijndaelCipher.Key = Encoding.UTF8.GetBytes(key);
        rijndaelCipher.IV = Encoding.UTF8.GetBytes(key);

        byte[] pwdBytes = null;
        ICryptoTransform transform = null;
        // Null encrypts like an empty string. PKCS7 always adds padding, so empty input gives 16
        // cipher bytes, 3 bytes give 16, and 16 bytes give 32.
        if (text == null) text = string.Empty;
        try {
            pwdBytes = new byte[0];
            transform = rijndaelCipher.CreateEncryptor();
            byte[] keyBytes = utf8Encoder.GetBytes(text);
            pwdBytes = transform.TransformFinalBlock(keyBytes, 0, keyBytes.Length);
        } catch {
            // Any failure is rethrown as ArgumentException naming "text", and the original
            // exception is not kept.
            throw new ArgumentException("text is not a valid string!(Encrypt)", "text");
        } finally {
            if (rijndaelCipher != null) {
                // Runs on success and on failure, clearing the cipher's key material.
                rijndaelCipher.Clear();
            }
        }

        return Benzene.Byte2Hex(pwdBytes);
    }

    public static string AESDecrypt128(string key, string text) {
        UTF8Encoding utf8Encoder = new UTF8Encoding();

        RijndaelManaged rijndaelCipher = new RijndaelManaged();
        rijndaelCipher.Mode = CipherMode.CBC;
        rijndaelCipher.Padding = PaddingMode.PKCS7;
        rijndaelCipher.KeySize = 128;
        rijndaelCipher.BlockSize = 128;

        rijndaelCipher.Key = Encoding.UTF8.GetBytes(key);
        rijndaelCipher.IV = Encoding.UTF8.GetBytes(key);

        byte[] pwdBytes = null;
        ICryptoTransform transform = null;
        // Empty input is rejected up front, since a valid ciphertext is always at least one block.
        if (text == null || text == string.Empty) {
            throw new ArgumentException("text is not null.");
        }
        try {
            pwdBytes = new byte[0];
            transform = rijndaelCipher.CreateDecryptor();
            byte[] keyBytes = Benzene.Hex2Byte(text);
            pwdBytes = transform.TransformFinalBlock(keyBytes, 0, keyBytes.Length);
        } catch {
            // Bad hex, a wrong key or broken padding all end up as this same ArgumentException.
            throw new ArgumentException("text is not a valid string!(Decrypt)", "text");
        } finally {
            if (rijndaelCipher != null) {
                rijndaelCipher.Clear();
            }
        }

        return utf8Encoder.GetString(pwdBytes);
    }

    // @function RSAEncrypt
    // @brief암호화 알고리즘으로 string을 암호화 한 후 다시 base64 인코딩한다
    // @brief암호화 역수행이 가능한 방식에서는 암/복호를 쌍으로 갖추게 된다
    // @param sValue암호화 할 문자열
    // @param sPubKeyXML문자열 형식의 공개키
    // @return암호화 된 문자열을 암호화 알고리즘으로 string을 암호화 한 후 다시 base64 인코딩한 문자열
    public static string RSAEncrypt(string sValue, string sPubKey) {
        RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
        // The XML only needs the public parameters for encryption.
        rsa.FromXmlString(sPubKey);

        byte[] encrypt_bytes = new UTF8Encoding().GetBytes(sValue);
        // true selects OAEP padding, which limits the plaintext size; a 2048-bit key accepts at
        // most 214 UTF-8 bytes, and longer input throws.
        byte[] cipher_bytes = rsa.Encrypt(encrypt_bytes, true);

        return Convert.ToBase64String(cipher_bytes);
    }

    public static string RSADecrypt(string sValue, string sPrvKey) {
        RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
        // The XML must include the private parameters, or Decrypt fails.
        rsa.FromXmlString(sPrvKey);

        byte[] cipher_bytes = Convert.FromBase64String(sValue);
        // OAEP must match the setting used by RSAEncrypt.
        byte[] decrypt_bytes = rsa.Decrypt(cipher_bytes, true);

        string plainText = new UTF8Encoding().GetString(decrypt_bytes, 0, decrypt_bytes.Length);

        return plainText;
    }

    /// <summary>
    /// Writes a DER INTEGER: tag 0x02, length, then the value with leading zero bytes stripped. For
    /// example, exponent bytes 01 00 01 become 02 03 01 00 01, and an all-zero array becomes 02 01
    /// 00.
    /// </summary>
    private static void EncodeIntegerBigEndian(BinaryWriter stream, byte[] value, bool forceUnsigned = true) {
        stream.Write((byte)0x02); // INTEGER
        int prefixZeros = 0;
        for (int i = 0; i < value.Length; i++) {
            if (value[i] != 0) break;
            prefixZeros++;
        }
        if (value.Length - prefixZeros == 0) {
            EncodeLength(stream, 1);
            stream.Write((byte)0);
        } else {
            // A first byte of 0x80 or more would read as negative, so a 0x00 is prepended. A
            // 256-byte modulus whose first byte is above 0x7f therefore encodes as 02 82 01 01 00
            // followed by its bytes.
            if (forceUnsigned && value[prefixZeros] > 0x7f) {
                // Add a prefix zero to force unsigned if the MSB is 1
                EncodeLength(stream, value.Length - prefixZeros + 1);
                stream.Write((byte)0);
            } else {
                EncodeLength(stream, value.Length - prefixZeros);
            }
            for (int i = prefixZeros; i < value.Length; i++) {
                stream.Write(value[i]);
            }
        }
    }

    /// <summary>
    /// Writes a DER length. Values below 128 take one byte. Larger values take 0x80 plus a byte
    /// count, then that many big-endian bytes, so 300 becomes 82 01 2C.
    /// </summary>
    private static void EncodeLength(BinaryWriter stream, int length) {
        if (length < 0) throw new ArgumentOutOfRangeException("length", "Length must be non-negative");
        if (length < 0x80) {
            // Short form
            stream.Write((byte)length);
        } else {
            // Long form
            int temp = length;
            int bytesRequired = 0;
            while (temp > 0) {
                temp >>= 8;
                bytesRequired++;
            }
            stream.Write((byte)(bytesRequired | 0x80));
            for (int i = bytesRequired - 1; i >= 0; i--) {
                stream.Write((byte)(length >> (8 * i) & 0xff));
            }
        }
    }

    public static string ExportPublicKeyToPEMFormat(RSACryptoServiceProvider csp) {
        TextWriter outputStream = new StringWriter();

        // false exports only the modulus and exponent.
        RSAParameters parameters = csp.ExportParameters(false);

        // Each nested structure is built in its own MemoryStream, so its length is known before
        // the enclosing length is written. The result is SEQUENCE { SEQUENCE { OID, NULL }, BIT
        // STRING { 0x00, SEQUENCE { modulus, exponent } } }.
        using (MemoryStream stream = new MemoryStream()) {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((byte)0x30); // SEQUENCE
            using (MemoryStream innerStream = new MemoryStream()) {
                BinaryWriter innerWriter = new BinaryWriter(innerStream);
                innerWriter.Write((byte)0x30); // SEQUENCE
                // 13 is the algorithm sequence's body: the OID tag, length and 9 bytes (11 in
                // all), plus the two bytes of NULL.
                EncodeLength(innerWriter, 13);
                innerWriter.Write((byte)0x06); // OBJECT IDENTIFIER
                byte[] rsaEncryptionOid = new byte[] { 0x2a, 0x86, 0x48, 0x86, 0xf7, 0x0d, 0x01, 0x01, 0x01 };
                EncodeLength(innerWriter, rsaEncryptionOid.Length);
                innerWriter.Write(rsaEncryptionOid);
                innerWriter.Write((byte)0x05); // NULL
                EncodeLength(innerWriter, 0);
                innerWriter.Write((byte)0x03); // BIT STRING
                using (MemoryStream bitStringStream = new MemoryStream()) {
                    BinaryWriter bitStringWriter = new BinaryWriter(bitStringStream);
                    bitStringWriter.Write((byte)0x00); // # of unused bits
                    bitStringWriter.Write((byte)0x30); // SEQUENCE
                    using (MemoryStream paramsStream = new MemoryStream()) {
                        BinaryWriter paramsWriter = new BinaryWriter(paramsStream);
                        EncodeIntegerBigEndian(paramsWriter, parameters.Modulus); // Modulus
                        EncodeIntegerBigEndian(paramsWriter, parameters.Exponent); // Exponent
                        int paramsLength = (int)paramsStream.Length;
                        EncodeLength(bitStringWriter, paramsLength);
                        // GetBuffer returns the whole internal buffer, which can be longer than
                        // the data written, so the real length is passed every time.
                        bitStringWriter.Write(paramsStream.GetBuffer(), 0, paramsLength);
                    }
                    int bitStringLength = (int)bitStringStream.Length;
                    EncodeLength(innerWriter, bitStringLength);
                    innerWriter.Write(bitStringStream.GetBuffer(), 0, bitStringLength);
                }
                int length = (int)innerStream.Length;
                EncodeLength(writer, length);
                writer.Write(innerStream.GetBuffer(), 0, length);
            }

            char[] base64 = Convert.ToBase64String(stream.GetBuffer(), 0, (int)stream.Length).ToCharArray();
            outputStream.WriteLine("-----BEGIN PUBLIC KEY-----");
            // Output as Base64 with lines chopped at 64 characters
            for (int i = 0; i < base64.Length; i += 64) {
                // Lines are cut at 64 characters; the last line holds whatever remains.
                outputStream.WriteLine(base64, i, Math.Min(64, base64.Length - i));
            }
            outputStream.WriteLine("-----END PUBLIC KEY-----");

            Benzene.BenzeneLog("!!!!!!!!!" + outputStream.ToString().TrimEnd());
            byte[] encodedParam = System.Text.Encoding.UTF8.GetBytes(outputStream.ToString().TrimEnd());
            // The return value is the Base64 of the whole PEM text, headers included, with the
            // trailing newline removed by TrimEnd.
            return Convert.ToBase64String(encodedParam);
        }

    }

    // count 만큼 확률에 의해 문자열을 만들어 낸다
    public static string GenerateData(int count) {
        StringBuilder result = new StringBuilder();

        for (int index = 0; index < count; ++index) {
            // The integer overload of Random.Range excludes its maximum, so every index from 0 to
            // Length - 1 can occur. A count of zero or less returns an empty string.
            int seed = UnityEngine.Random.Range(0, DUMMY_STRING.Length);
            char target = DUMMY_STRING[seed];

            result.Append(target);
        }

        return result.ToString();
    }

    // 단말기의 Mac 주소를 구한다
    public static string GetMacAddress() {
        string macAddress = null;
        try {
            NetworkInterface[] ifs = NetworkInterface.GetAllNetworkInterfaces();

            for (int i = 0; i < ifs.Length; i++) {
                NetworkInterface nic = (NetworkInterface)ifs.GetValue(i);
                // Only Ethernet, GigabitEthernet and FastEthernetFx adapters are considered, and
                // the first one with a non-empty address wins.
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                   nic.NetworkInterfaceType == NetworkInterfaceType.GigabitEthernet ||
                    nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx) {
                    PhysicalAddress pa = nic.GetPhysicalAddress();
                    if (pa != null && pa.ToString() != string.Empty) {
                        // PhysicalAddress.ToString gives uppercase hex digits without separators.
                        macAddress = pa.ToString();
                        break;
                    }
                }
            }
        } catch (Exception) {
        }

        // null means no matching adapter was found or enumeration threw.
        return macAddress;
    }

    public static bool JsonDataContainsKey(LitJson.JsonData data, string key) {
        bool result = false;

        if (data == null) {
            return result;
        }

        if (!data.IsObject) {
            return result;
        }

        // Works because an object-typed JsonData can be used as a non-generic IDictionary.
        // Contains checks only the key, so a key whose value is null still returns true.
        System.Collections.IDictionary o = data as System.Collections.IDictionary;
        if (o == null) {
            return result;
        }

        if (o.Contains(key)) {
            result = true;
        }
        return result;
    }
}
