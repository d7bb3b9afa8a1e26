/*
 * Stores usage counters (files searched, searches, matches) and the time of the first search in
 * the current user's registry. SaveState serializes the whole instance to XML with XmlSerializer,
 * encrypts the text with Triple DES using k1 and k2, and writes the Base64 result to the
 * "Settings" value under "Software\grep mode". LoadState reverses these steps and copies the four
 * counters back into the calling instance. If loading fails for any reason, a fresh zeroed record
 * is saved instead.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;




using System.Reflection;


namespace App2
{
    public sealed class SearchStatistics
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor and the public read-write
        /// properties below to rebuild an instance in LoadState.
        /// </summary>
        public SearchStatistics()
        {

        }
        /// <summary>
        /// k1 is passed as the key and k2 as the IV to both Encrypt and Decrypt. Changing either
        /// one makes every stored record fail to decrypt, so LoadState would fall back to a zeroed
        /// record.
        /// </summary>
        private static Byte[] k1 = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 };
        private static Byte[] k2 = { 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3A, 0x3B, 0x3C, 0x3D, 0x3E, 0x3F, 0x40, 0x41, 0x42, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48 };

        /// <summary>
        /// Filled with random letters on each save and never copied back in LoadState. Two saves of
        /// the same counts therefore serialize to different plaintext.
        /// </summary>
        private string _randomizer1;
        public string randomizer1
        {
            get { return _randomizer1; }
            set { _randomizer1 = value; }
        }

        private int _numberOfFilesSearched;

        public int numberOfFilesSearched
        {
            get { return _numberOfFilesSearched; }
            set { _numberOfFilesSearched = value; }
        }

        private int _numberOfSearches;

        public int numberOfSearches
        {
            get { return _numberOfSearches; }
            set { _numberOfSearches = value; }
        }

        private int _numberOfMatches;

        public int numberOfMatches
        {
            get { return _numberOfMatches; }
            set { _numberOfMatches = value; }
        }

        private DateTime _firstSearch;

        public DateTime firstSearch
        {
            get { return _firstSearch; }
            set { _firstSearch = value; }
        }

        private string _randomizer2;

        public string randomizer2
        {
            get { return _randomizer2; }
            set { _randomizer2 = value; }
        }


        /// <summary>
        /// The randomizers must be set before serializing, because the serializer writes every
        /// public property.
        /// </summary>
        internal void SaveState()
        {
            this.randomizer1 = RandomString(20);
            this.randomizer2 = RandomString(20);
            System.IO.MemoryStream stream1 = new System.IO.MemoryStream();
            XmlSerializer serializer1 = new XmlSerializer(this.GetType());
            serializer1.Serialize(stream1, this);

            // The serialized bytes are decoded to a string so they can be passed to Encrypt, which
            // takes text.
            string s1 = Encoding.UTF8.GetString(stream1.ToArray());


            s1 = Encrypt(s1);
            // CreateSubKey opens the key if it exists and creates it otherwise, so the first save
            // also works.
            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\grep mode");
            rk.SetValue("Settings", s1);
        }

        /// <summary>
        /// Only the four counter fields are copied into this instance; the randomizers are not.
        /// </summary>
        internal void LoadState()
        {
            try
            {
                // OpenSubKey returns null when a key is missing, so a missing key or value
                // surfaces here as an exception and is handled by the catch below.
                string keyValueEncrypted = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("grep mode").GetValue("Settings").ToString();
                string s1 = Decrypt(keyValueEncrypted);

                SearchStatistics search = new SearchStatistics();

                XmlSerializer serializer = new XmlSerializer(search.GetType());

                System.IO.StringReader reader1 = new System.IO.StringReader(s1);
                search = serializer.Deserialize(reader1) as SearchStatistics;

                this.numberOfFilesSearched = search.numberOfFilesSearched;
                this.numberOfSearches = search.numberOfSearches;
                this.numberOfMatches = search.numberOfMatches;
                this.firstSearch = search.firstSearch;
            }
            catch (Exception ex)
            {
                // The fallback saves a new zeroed record stamped with the current time, but leaves
                // this instance's own fields at their previous values.
                SearchStatistics ps = new SearchStatistics();
                ps.numberOfFilesSearched = 0;
                ps.numberOfMatches = 0;
                ps.numberOfSearches = 0;
                ps.firstSearch = DateTime.Now;
                ps.SaveState();
            }

        }

        /// <summary>
        /// Each random byte is mapped to an uppercase letter, 'A' plus the byte modulo 26. For
        /// example, byte 200 gives 200 % 26 = 18, and 65 + 18 = 83, which is 'S'. A length of zero
        /// or less returns an empty string.
        /// </summary>
        private string RandomString(int length)
        {
            StringBuilder builder = new StringBuilder();
            if (length <= 0)
            {
                return builder.ToString();
            }
            byte[] randomBytes = new byte[length];
            using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                rng.GetBytes(randomBytes);
            }
            char l;

            for (int i = 0; i < length; i++)
            {
                l = Convert.ToChar(65 + randomBytes[i] % 26);
                builder.Append(l);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Null or empty input returns an empty string and is not encrypted.
        /// </summary>
        private string Encrypt(string plainText)
        {
            if (!string.IsNullOrEmpty(plainText))
            {
                System.Security.Cryptography.TripleDESCryptoServiceProvider encr = new System.Security.Cryptography.TripleDESCryptoServiceProvider();
                System.IO.MemoryStream memStream = new System.IO.MemoryStream();
                System.Security.Cryptography.CryptoStream encStream = new System.Security.Cryptography.CryptoStream(memStream, encr.CreateEncryptor(k1, k2), System.Security.Cryptography.CryptoStreamMode.Write);
                System.IO.StreamWriter sWriter = new System.IO.StreamWriter(encStream);
                sWriter.Write(plainText);
                // The writer must be flushed before FlushFinalBlock, or buffered text would be
                // missing from the final padded block.
                sWriter.Flush();
                encStream.FlushFinalBlock();
                memStream.Flush();


                // GetBuffer can be longer than the data written, so only the first Length bytes
                // are encoded.
                string s1 = Convert.ToBase64String(memStream.GetBuffer(), 0, (int)memStream.Length);
                sWriter.Close(); sWriter.Dispose();
                encStream.Close(); encStream.Dispose();
                memStream.Close(); memStream.Dispose();
                return s1;
            }

            return "";
        }

        /// <summary>
        /// Null or empty input returns an empty string. Invalid Base64 or a wrong key throws, and
        /// LoadState catches that.
        /// </summary>
        private string Decrypt(string cipherText)
        {
            if (!string.IsNullOrEmpty(cipherText))
            {
                System.Security.Cryptography.TripleDESCryptoServiceProvider decr = new System.Security.Cryptography.TripleDESCryptoServiceProvider();

               
                Byte[] text = Convert.FromBase64String(cipherText);


                System.IO.MemoryStream memStream = new System.IO.MemoryStream(text);
                System.Security.Cryptography.CryptoStream decStream = new System.Security.Cryptography.CryptoStream(memStream, decr.CreateDecryptor(k1, k2), System.Security.Cryptography.CryptoStreamMode.Read);
                System.IO.StreamReader sReader = new System.IO.StreamReader(decStream);
                string result = sReader.ReadToEnd();
                memStream.Close(); memStream.Dispose();
                decStream.Close(); decStream.Dispose();
                sReader.Close(); sReader.Dispose();
                return result;
            }

            return "";
        }
    }
}
