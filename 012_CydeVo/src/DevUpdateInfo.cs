/*
 * Plain data holder with public fields and no logic; only error_msg gets a starting value.
 */
namespace CydeVo
{
	public class DevUpdateInfo
	{
		public int status;

		public int error_code;

		public string error_msg;

		public string devVersion;

		public string zzbDescribe;

		public string zsDescribe;

		public string binLang;

		public string langType;

		public string fileName;

		public int devType;

		public string filePath;

		public int devUpdaNum;

		public string filePathForce;

		public DevUpdateInfo()
		{
			// Starts empty rather than null, while the other string fields remain null until
			// assigned.
			error_msg = "";
		}
	}
}
