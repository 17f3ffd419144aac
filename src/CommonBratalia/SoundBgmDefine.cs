/*
 * Holds the BGM resource names and builds their Resources paths; for example, DayBgm gives
 * "Sounds/Bgms/penBgm01".
 */
namespace CommonBratalia {
    public class SoundBgmDefine {
        private const string path = "Sounds/Bgms/";

        public const string DayBgm = "penBgm01";
        public const string NightBgm = "penBgm02";
        
        public static string GetResourcePath(string fileName) {
            return path + fileName;
        }
        
        
    }
}
