/*
 * Keeps one shared instance of a plain class T, built with its parameterless constructor the first
 * time Instance is read while it is empty; the setter can replace it. Create builds and stores a
 * new instance, except that when isCheckNull is true and an instance already exists, it returns
 * that instance.
 */
using System;

namespace CommonBratalia {
    public class SingletonBase<T> where T : new() {
        
        private static T instance;

        public static T Instance {
            get {
                if (instance == null) {
                    instance = Create();
                }
                return instance;
            }
            set { instance = value; }
        }

        /// <summary>
        /// インスタンスを強制生成する
        /// </summary>
        /// <param name="isCheckNull">trueなら生成せずにnullチェックのみ</param>
        /// <returns></returns>
        public static T Create(bool isCheckNull = false) {
            if (isCheckNull && instance != null) {
                return instance;
            }
            instance = Activator.CreateInstance<T>();
            return instance;
        }

    }
}
