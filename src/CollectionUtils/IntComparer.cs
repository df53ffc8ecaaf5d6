using System.Collections.Generic;
#if UNITY_IPHONE || UNITY_ANDROID || UNITY_WP8
using System.Collections;
#endif

namespace CollectionUtils {
    public class IntComparer : IEqualityComparer<int> {
        private IntComparer() {
        }

        public static readonly IntComparer Instance = new IntComparer();

        public bool Equals(int x, int y) {
            return x == y;
        }

        public int GetHashCode(int obj) {
            return obj;
        }
    }
}
