/*
 * Gathers static helpers for a Unity app: parenting and layering transforms, copying folders and
 * unpacking zip archives, hashing strings to hex MD5 text, resampling textures, parsing
 * space-separated numbers into vectors, escaping Chinese characters in URLs, and building download
 * folder paths. The helpers share no state apart from the separator array used by the vector
 * parsers, so they can be called in any order.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Globalization;
using UnityEngine.UI;

using ICSharpCode.SharpZipLib.Zip;


public class UtilTools : MonoBehaviour
{
	/// <summary>
	/// 授权枚举类
	/// </summary>
	public class PrivilegeDefine
	{
		public static int camera = 1;
		public static int location = 2;
		public static int micphone = 3;
		public static int image = 4; 
		
	}

	public static void AddChild(Transform parent, Transform child)
	{
		// SetParent keeps the world position here, so the three resets below are what snap the
		// child onto the parent's origin with no rotation and unit scale.
		child.SetParent(parent.transform);
		child.localPosition = Vector3.zero;
		child.localEulerAngles = Vector3.zero;
		child.localScale = Vector3.one;
	}

	public static void SetLayer(Transform go, int layer)
	{
		if (go == null) {
			return;
		}
		go.gameObject.layer = layer;
		// Passing true includes inactive descendants; the result also contains the root transform
		// itself.
		var transforms = go.gameObject.GetComponentsInChildren<Transform>(true);
		foreach (var trans in transforms) {
			trans.gameObject.layer = layer;
		}
	
	}

	public static void CopyDirectory(string srcdir, string desdir, List<string> extensions = null)
	{
		if (!Directory.Exists(srcdir)) {
			LogSystem.Log("directory error : no directory ----:" + srcdir);
			return;
		}

		string[] files;
		if (extensions == null || extensions.Count == 0) {
			files = Directory.GetFiles(srcdir, "*.*");
		} else {
			// Extensions are compared with the lowercased result of Path.GetExtension, so the list
			// must hold lowercase entries with the dot, such as ".png".
			files = Directory.GetFiles(srcdir, "*.*")
				             .Where(s => extensions.Contains(Path.GetExtension(s).ToLower()))
				             .ToArray();
		}

		if (!Directory.Exists(desdir)) {
			Directory.CreateDirectory(desdir);
		}
		foreach (string file in files) {

			string name = Path.GetFileName(file);

			string dest = Path.Combine(desdir, name);
			// Existing destination files are deleted first because File.Copy without overwrite
			// throws on them.
			if (File.Exists(dest)) {
				File.Delete(dest);
			}

			File.Copy(file, dest);
		}

		string[] folders = Directory.GetDirectories(srcdir, "*");

		foreach (string folder in folders) {
			// Cuts srcdir plus one separator off the subfolder path to get its relative name, so
			// src/a under src is copied to desdir/a.
			string name = Path.Combine(desdir, folder.Substring(srcdir.Length + 1));
			CopyDirectory(folder, name, extensions);
		}
	}

	public static void UnzipDir(string dst_dir, string zip_file)
	{
		if (!File.Exists(zip_file)) {
			return;
		}

		ZipInputStream fin = new ZipInputStream(File.OpenRead(zip_file));
		ZipEntry obj = null;
		while ((obj = fin.GetNextEntry()) != null) {
			// Entries with a ".." segment are skipped so their paths cannot climb above dst_dir.
			if (String.IsNullOrEmpty(obj.Name) || HasParentSegment(obj.Name)) {
				continue;
			}

			// dst_dir is joined by plain concatenation, so it must end with a separator: entry
			// "a/b.txt" with dst_dir "out/" gives "out/a/b.txt".
			string filePathName = dst_dir + obj.Name;
			string filePath = Path.GetDirectoryName(filePathName);
			if (!Directory.Exists(filePath)) {
				Directory.CreateDirectory(filePath);
			} else { 
				// A stale file is only removed when its folder already existed, since a newly made
				// folder cannot hold one.
				if (File.Exists(filePathName)) {
                    File.Delete(filePathName);
                }
            }
            // A folder entry ("d/") has its folder made above and needs no file.
            if (obj.IsDirectory) continue;

            FileStream fwrite = File.Create(filePathName);
			int siz = 2048;
			byte[] bytes = new byte[siz];
			// Copies the entry's decompressed bytes in 2048-byte chunks; Read returning 0 marks
			// the end of this entry, not of the archive.
			while (true) {
				siz = fin.Read(bytes, 0, bytes.Length);
				if (siz > 0) {
					fwrite.Write(bytes, 0, siz);
				} else {
					fwrite.Close();
					break;
				}
			}
		}

        fin.Close();
	}

	private static bool HasParentSegment(string entryName)
	{
		foreach (string part in entryName.Split('/', '\\')) {
			if (part == "..") {
				return true;
			}
		}
		return false;
	}

    public static string GetMD52(string myString)
    {
        // Null or empty input is hashed as a fixed fallback string instead of failing.
        if (string.IsNullOrEmpty(myString)) {
            myString = "default_image";
        }
        //创建md5对象
        MD5 md5 = new MD5CryptoServiceProvider();
       
        //将字符串转换成字节数组
        byte[] byteOld = Encoding.UTF8.GetBytes(myString);

        //调用加密方法
        byte[] byteNew = md5.ComputeHash(byteOld);

        //将加密结果转换为字符串
        md5.Clear();
       string sb = string.Empty;
        // Each of the 16 hash bytes becomes two hex digits, e.g. 0x0a gives "0a", so the result
        // already has 32 characters and the final PadLeft changes nothing.
        for (int i = 0; i < byteNew.Length; i++)
        {
            //将得到的字符串使用十六进制类型格式。格式后的字符是小写的字母，如果使用大写（X）则格式后的字符是大写字符 
            sb += Convert.ToString(byteNew[i], 16).PadLeft(2, '0');
        }
                                                         
        return sb.PadLeft(32, '0');
    }

    /// <summary>
    /// MD5加密
    /// </summary>
    /// <param name="myString"></param>
    /// <returns></returns>
    public static string GetMD5(string myString)
    {
        //创建md5对象
        MD5 md5 = new MD5CryptoServiceProvider();
        //将字符串转换成字节数组
        byte[] bytes = Encoding.Unicode.GetBytes(myString);
        //调用加密方法
        byte[] bytes1 = md5.ComputeHash(bytes);
        //将加密结果转换为字符串
        String content = null;
        // Hashes UTF-16 bytes, unlike GetMD52's UTF-8, so the two differ for the same text. Each
        // byte uses "x" with no padding, e.g. 0x0a gives "a", so the output can be shorter than 32
        // characters.
        for (int i = 0; i < bytes1.Length; i++)
        {
            content += bytes1[i].ToString("x");
        }
        return content;
    }
    
    /// <summary>
    ///  纹理缩放
    /// </summary>


    public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        // The result keeps the source format and has no mipmaps; the source must be readable for
        // GetPixelBilinear to sample it.
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false);
        //生成图片的宽高跟源图片绝对数据大小，按比例缩放获得
        for (int i = 0; i < result.height; ++i)
        {
            // Samples at normalized coordinates, so shrinking a width of 4 to 2 reads columns at u
            // 0 and 0.5.
            for (int j = 0; j < result.width; ++j)
            {
                //按比例获得源图数据的颜色
                Color newColor = source.GetPixelBilinear((float)j / (float)result.width, (float)i / (float)result.height);
                result.SetPixel(j, i, newColor);
            }
        }
        result.Apply();
        //设置纹理的模式与压缩格式
        result.filterMode = FilterMode.Bilinear;
        result.anisoLevel = 4;
        result.Compress(true);
        return result;
    }

    static char[] strFlag1 = {
        ' '
    };

    public static Vector3 Str1ToVec3(string str)
    {
        string[] value = str.Split(strFlag1);
        // Splits on single spaces, so "1  2 3" yields four parts and returns zero. Unparseable
        // parts become 0. Numbers use a dot as decimal point, whatever the device's locale.
        if (value.Length != 3) return Vector3.zero;
        double x = 0;
        double y = 0;
        double z = 0;
        double.TryParse(value[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
        double.TryParse(value[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
        double.TryParse(value[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z);
        return new Vector3((float)x, (float)y, (float)z);
    }

    /// <summary>
    /// Two parts map to x and z with y left 0, so "3 4" gives (3, 0, 4).
    /// </summary>
    public static Vector3 Str2ToVec3(string str)
    {
        string[] value = str.Split(strFlag1);
        if (value.Length != 2) return Vector3.zero;
        double x = 0;
        double y = 0;
        double.TryParse(value[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
        double.TryParse(value[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
        return new Vector3((float)x, 0, (float)y);
    }

    public static Vector4 StrToVec4(string str)
    {
        string[] value = str.Split(strFlag1);
        if (value.Length != 4) return Vector4.zero;
        double x = 0;
        double y = 0;
        double z = 0;
        double w = 0;
        double.TryParse(value[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x);
        double.TryParse(value[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
        double.TryParse(value[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z);
        double.TryParse(value[3], NumberStyles.Float, CultureInfo.InvariantCulture, out w);
        return new Vector4((float)x, (float)y, (float)z, (float)w);
    }

    public static string UrlEncoder(string url)
    {
        // The character class covers the common CJK ideograph range, so each run of Chinese
        // characters is one match.
        Regex reg = new Regex("[一-龥]+");
        string urls = url;
        string result = string.Empty;
        MatchCollection matcheCollection = reg.Matches(url);
        IEnumerator enumerator = matcheCollection.GetEnumerator();
        while (enumerator.MoveNext())
        {
            Match mh = enumerator.Current as Match;
            if (mh == null) {
                continue;
            }
            // Each match is found in the not yet copied remainder; the text before it is copied as
            // is, the run is escaped, and the remainder moves past it. For "a/中文/b" the result is
            // "a/", the escaped run, then "/b".
            int index = urls.IndexOf(mh.ToString());
            if (index >= 0)
            {
                result += urls.Substring(0, index);
                result += UnityEngine.WWW.EscapeURL(mh.ToString());
                urls = urls.Substring(index + mh.Length);
            }
        }
        result += urls;
        return result;
    }


	public static string GetVideoDownLoadUrl()
	{
		string path = string.Empty;
		// Returns the folder path with a trailing slash so callers can append a file name; the
		// folder is not created here.
		path = Application.persistentDataPath + "/DownLoadVideo/";
		return path;
	}

	public static string GetAudioDownLoadUrl()
	{
		string path = string.Empty;
		path = Application.persistentDataPath + "/DownLoadAudio/";
		return path;
	}

	public static string GetImageDownLoadUrl()
	{
		string path = string.Empty;
		path = Application.persistentDataPath + "/DownLoadImage/";
		return path;
	}

}
