/*
 * Encodes and decodes strings for server traffic in three modes: unchanged, XOR with the bytes of
 * a bundled text asset, or RSA. Outgoing RSA data uses a public key that publicKey parses from
 * that same asset. Incoming RSA data is decrypted with a client RSAKey from createKey, whose
 * public half pem exports. XOR and RSA output is Base64 with '/' replaced by '_', and decrypt
 * undoes that replacement before decoding.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace Ralnezo{
	public class Security {

		// 暗号化方法
		public enum Mode {
			NONE,	// ノーマル
			X_OR,	// XOR
			RSA,	// RSA
		}

		// クライアント用公開鍵
		public class RSAKey {
			/// <summary>
			/// Each RSAKey wraps its own provider and so its own key pair.
			/// </summary>
			private RSACryptoServiceProvider _inner = new RSACryptoServiceProvider();

			/// <summary>
			/// Builds a DER SubjectPublicKeyInfo by inserting each part at the front, innermost
			/// first. The order is the exponent INTEGER, the modulus INTEGER with a leading zero
			/// byte, their SEQUENCE, the BIT STRING with its zero unused-bits byte, then the OID
			/// sequence and the outer SEQUENCE. The result is wrapped as PEM, and that PEM text is
			/// Base64-encoded again with '/' replaced by '_'.
			/// </summary>
			public string pem{
				get{
					// RSA暗号のOIDシーケンス
					byte[] oid = new byte[] {
						0x30, 0x0D, 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01, 0x05, 0x00
					};

					var pub = _inner.ExportParameters(true);

					var pubkey = new List<byte>(pub.Exponent);
					pubkey.Insert(0, (byte)(pubkey.Count));
					pubkey.Insert(0, (byte)0x02);

					pubkey.InsertRange(0   , pub.Modulus);
					pubkey.Insert(0, 0x00);
					// The extra byte counts the zero placed before the modulus. A 128-byte modulus
					// gives 129, which is written as 0x81 0x81 after the 0x02 tag.
					int modulusLength = pub.Modulus.Length + 1;

					if(modulusLength > 0xff){
						byte modLengthA = (byte)(modulusLength & 0xff);
						byte modLengthB = (byte)(modulusLength >> 8);
						pubkey.Insert(0, modLengthA);
						pubkey.Insert(0, modLengthB);
						pubkey.Add(0x82);
					}
					else{
						pubkey.Insert(0, (byte)(modulusLength & 0xff));
						pubkey.Insert(0, 0x81);
					}

					pubkey.Insert(0, 0x02);

					CalculateAndAppendLength(ref pubkey);

					pubkey.Insert(0, 0x30);
					pubkey.Insert(0, (byte)0x00);

					CalculateAndAppendLength(ref pubkey);

					pubkey.Insert(0, 0x03);

					pubkey.InsertRange(0, oid);

					CalculateAndAppendLength(ref pubkey);

					pubkey.Insert(0, 0x30);

					var strBuilder = new StringBuilder("-----BEGIN PUBLIC KEY-----");

					string s = Convert.ToBase64String(pubkey.ToArray());
					// A newline goes before every 64th character, starting at the first. For
					// example, 216 Base64 characters become lines of 64, 64, 64 and 24.
					for(int i=0;i<s.Length;i++){
						if(i % 64 == 0){
							strBuilder.Append('\n');
						}
						strBuilder.Append(s[i]);
					}

					strBuilder.Append('\n');
					strBuilder.Append("-----END PUBLIC KEY-----");
					strBuilder.Append('\n');

					return Convert.ToBase64String(Encoding.ASCII.GetBytes(strBuilder.ToString())).Replace("/", "_");
				}
			}

			/// <summary>
			/// decrypt uses this provider to reverse data that was encrypted with the public key
			/// from pem.
			/// </summary>
			public RSACryptoServiceProvider org{
				get{ return _inner; }
			}
		}
		
		// 暗号化
		public static string encrypt(Mode mode, String data) {
			switch (mode) {
			//================================================================
			// ノーマル
			//================================================================
			case Mode.NONE:
				return data;
			//================================================================
			// XOR
			//================================================================
			case Mode.X_OR:
			{
				// Byte i is XORed with key byte i modulo the key length, so with a 3-byte key,
				// data byte 4 uses key byte 1. Running the same step again gives back the input,
				// which is what decrypt does.
				byte[] dataByte = Encoding.UTF8.GetBytes(data);
				byte[] xor      = getKeyFile();
				
				int dataByteLen = dataByte.Length;
				int xorLen      = xor.Length;

				byte[] retByte = new byte[dataByteLen];
				
				for(int i=0;i<dataByteLen;i++){
					retByte[i] = (byte)(dataByte[i]^xor[i%xorLen]);
				}
				
				// Replacing '/' with '_' keeps path separators out of the result, which matters
				// where ServerConnector puts it in a URL path.
				return Convert.ToBase64String(retByte).Replace("/","_");
			}
			//================================================================
			// RSA
			//================================================================
			case Mode.RSA:
			{
				// Parsed from the key asset on every call. publicKey returns null if the asset
				// does not have the expected layout.
				var server_pub = publicKey();

				// 117 bytes is 128 minus the 11 bytes of PKCS#1 v1.5 padding (fOAEP false), which
				// is the most one block of a 128-byte modulus holds.
				var blockSize = 117;
				List<byte> encredit = new List<byte>();

				for(int index=0; index<data.Length;){
					int strLength = data.Length - index;

					// Chunks are cut on character boundaries and shrunk until their UTF-8 size
					// fits. Fifty 3-byte characters start at len 50 (150 bytes) and drop to 39
					// (117 bytes). Each chunk is encrypted on its own and the ciphertexts are
					// concatenated.
					int len = (blockSize <= strLength) ? blockSize : strLength;
					while(Encoding.UTF8.GetByteCount(data.Substring(index, len)) > blockSize) len--;
					string srtkey = data.Substring(index, len);
					index += len;

					byte[] encred = server_pub.Encrypt(Encoding.UTF8.GetBytes(srtkey), false);

					for(int j=0, jc = encred.Length; j<jc;j++){
						encredit.Add(encred[j]);
					}
				}

				return Convert.ToBase64String(encredit.ToArray()).Replace("/","_");
			}
			}
			
			return null;
		}
		
		// 復号
		public static string decrypt(Mode mode, byte[] data, RSAKey RSA = null) {
			// The bytes are read as UTF-8 text, which for XOR and RSA must be the Base64 form.
			return decrypt(mode, Encoding.UTF8.GetString(data), RSA);
		}

		// 復号
		public static string decrypt(Mode mode, String data, RSAKey RSA = null) {
			switch (mode) {
			//================================================================
			// ノーマル
			//================================================================
			case Mode.NONE:
				return data;
			//================================================================
			// XOR
			//================================================================
			case Mode.X_OR:
			{
				byte[] dataByte = Convert.FromBase64String(data.Replace("_","/"));
				byte[] xor      = getKeyFile();
				
				int dataByteLen = dataByte.Length;
				int xorLen      = xor.Length;
				
				byte[] retByte = new byte[dataByteLen];
				
				for(int i=0;i<dataByteLen;i++){
					retByte[i] = (byte)(dataByte[i]^xor[i%xorLen]);
				}
				
				return Encoding.UTF8.GetString(retByte);
			}
			//================================================================
			// RSA
			//================================================================
			case Mode.RSA:
			{
				// RSA decryption needs the client key. Without it the method logs and returns
				// null.
				if(RSA == null){
					Dorbetor.Log.e("Ralnezo.Security.decrypt mode RSA. argument[2] is invalid value.");
					return null;
				}

				var pair = RSA.org;

				// The ciphertext is split into 128-byte blocks. Each block is decrypted alone and
				// its plaintext is decoded as UTF-8 and appended, so a 256-byte input is handled
				// as two blocks.
				var blocksize = 128;

				byte[] blok_array = Convert.FromBase64String(data.Replace("_","/"));
				string plain = string.Empty;

				for(int index=0;index<blok_array.Length;){
					int strLength = blok_array.Length - index;
					strLength = (blocksize <= strLength) ? blocksize : strLength;

					byte[] str = new byte[strLength];
					Array.Copy(blok_array, index, str, 0, strLength);

					index += blocksize;

					plain += Encoding.UTF8.GetString(pair.Decrypt(str, false));
				}

				return plain;
			}
			}
			
			return null;
		}

		// クライアントキー生成
		public static RSAKey createKey(){
			return new RSAKey();
		}
		
		//================================================================
		// private method
		//================================================================
		// 公開鍵取得
		private static RSACryptoServiceProvider publicKey(){
			// keyファイル読み込み
			var file = Encoding.ASCII.GetString(getKeyFile());

			// Removing the PEM armour and line breaks leaves the Base64 of the DER key.
			var strKey = Convert.FromBase64String(
				file.Replace("-----BEGIN PUBLIC KEY-----", string.Empty)
				.Replace("-----END PUBLIC KEY-----", string.Empty)
				.Replace("\n", string.Empty)
				.Replace("\r", string.Empty));
			
			// RSA暗号のOIDシーケンス
			byte[] seqOID = new byte[]{
				0x30, 0x0D, 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01, 0x05, 0x00
			};
			byte[] seq = new byte[15];

			var mem=new MemoryStream(strKey);
			var rd=new BinaryReader(mem);

			byte bt=0;
			UInt16 tow=0;

			// Reads the structure that pem writes, in order. Any unexpected tag returns null, and
			// a read past the end throws and is caught into null too.
			try{
				tow = rd.ReadUInt16();
				if(tow == 0x8130)           //data read as little endian order (actual data order for Sequence is 30 81)
					rd.ReadByte();          //advance 1 byte
				else if(tow == 0x8230)
					rd.ReadInt16();         //advance 2 bytes

				else{
					return null;
				}

				seq = rd.ReadBytes(15);		//read the Sequence OID
				if(!CompareBytearrays(seq, seqOID)){	//make sure Sequence for OID is correct
					return null;
				}

				tow = rd.ReadUInt16();
				if(tow == 0x8103)           //data read as little endian order (actual data order for Bit String is 03 81)
					rd.ReadByte();          //advance 1 byte
				else if(tow == 0x8203)
					rd.ReadInt16();         //advance 2 bytes
				else {
					return null;
				}

				bt = rd.ReadByte();        //expect null byte next
				if(bt != 0x00){
					return null;
				}
				tow = rd.ReadUInt16();
				if(tow == 0x8130)          //data read as little endian order (actual data order for Sequence is 30 81)
					rd.ReadByte();         //advance 1 byte
				else if(tow == 0x8230)
					rd.ReadInt16();        //advance 2 bytes
				else {
					return null;
				}
				tow = rd.ReadUInt16();
				byte highbyte = 0x00;
				byte lowbyte  = 0x00;

				if(tow == 0x8102){		//data read as little endian order (actual data order for Integer is 02 81)
					lowbyte = rd.ReadByte();	//read next bytes which is bytes in modulus
				}
				else if(tow == 0x8202){
					highbyte = rd.ReadByte();	//advance 2 bytes
					lowbyte  = rd.ReadByte();
				}
				else{
					return null;
				}
				// For example, the bytes 82 01 01 give highbyte 1 and lowbyte 1, so modsize is
				// 257, and a leading zero byte then brings it down to 256.
				byte[] modint = new byte[4]{ lowbyte, highbyte, 0x00, 0x00 };   //reverse byte order since asn.1 key uses big endian order
				int modsize   = BitConverter.ToInt32(modint, 0);

				byte firstbyte = rd.ReadByte();
				// Looks at the first modulus byte without consuming it by moving the underlying
				// stream back one byte.
				rd.BaseStream.Seek(-1, SeekOrigin.Current);

				if(firstbyte == 0x00){	//if first byte (highest order) of modulus is zero, don't include it
					rd.ReadByte();	//skip this null byte
					modsize -= 1;	//reduce modulus buffer size by 1
				}

				byte[] modulus = rd.ReadBytes(modsize);	//read the modulus bytes

				if(rd.ReadByte() != 0x02){		//expect an Integer for the exponent data
					return null;
				}
				int expbytes = (int)rd.ReadByte();		// should only need one byte for actual exponent data (for all useful values)
				byte[] exponentdata = rd.ReadBytes(expbytes);

				// Only the modulus and exponent are imported, so this provider can encrypt but
				// holds no private key.
				var RSA = new RSACryptoServiceProvider();
				var RSAkeyInfo = new RSAParameters();

				RSAkeyInfo.Modulus = modulus;
				RSAkeyInfo.Exponent = exponentdata;

				RSA.ImportParameters(RSAkeyInfo);

				return RSA;
			}
			catch(Exception){
				return null;
			}
			finally{
				// Runs on every return path, the null returns included, and closing the reader
				// also closes the MemoryStream.
				rd.Close();
			}
		}

		// バイト配列の比較
		private static bool CompareBytearrays(byte[] a, byte[] b){
			   if(a.Length != b.Length){
				   return false;
			   }

			   int i=0;
			   foreach (byte c in a){
			   		if(c != b[i]) {
						return false;
					}
			   		i++;
			   }

			   return true;
		}

		// keyファイル取得
		private static byte[] getKeyFile(){
			// Loads the Resources asset on every call. XOR mode uses its raw bytes as the key, and
			// publicKey reads the same bytes as PEM text. If the asset is missing, the as-cast
			// yields null and reading bytes throws.
			TextAsset textAsset =  Resources.Load("Ralnezo/public") as TextAsset;
			return textAsset.bytes;
		}

		// 鍵データの長さをデーターの前に入れる
		private static void CalculateAndAppendLength(ref List<byte> arrBinaryData){
			// Puts a DER long-form length for the current contents at the front. Up to 255 bytes
			// give 0x81 n; larger counts give 0x82 followed by the high and low bytes, so 270
			// gives 82 01 0E. A count of 65536 or more makes Convert.ToByte throw
			// OverflowException.
			int length = arrBinaryData.Count;

			if(length <= 0xff){
				arrBinaryData.Insert(0, Convert.ToByte(length));
				arrBinaryData.Insert(0, 0x81);
			}
			else{
				arrBinaryData.Insert(0, Convert.ToByte(length % 256));
				arrBinaryData.Insert(0, Convert.ToByte(length / 256));
				arrBinaryData.Insert(0, 0x82);
			}
		}

	}
}
