namespace Util.Mathfs
{
    public static class BitOption
    {
        /// <summary>
        /// 位合并
        /// eg: 0100 0100  | 0001 1111  -->  0101 1111
        /// </summary>
        /// <param name="s">要按位合并的队列</param>
        /// <param name="m">要按位合并的数据项</param>
        public static int BitCombine(int s, int m)
        {
            // Sets every bit of m in s.
            return s | m;
        }

        /// <summary>
        /// 位分割
        /// eg: 0100 0100  ^ 0000 0100  -->  0100 0000
        /// </summary>
        /// <param name="s">要按位分割的队列</param>
        /// <param name="m">要按位分割的数据项</param>
        public static int BitSpilit(int s, int m)
        {
            // Clears every bit of m in s; a bit of m not set in s stays cleared.
            return s & ~m;
        }

        /// <summary>
        /// 位包含
        /// eg: 0100 0100  &  0000 0100  > 0
        /// </summary>
        /// <param name="s">是否包含的队列</param>
        /// <param name="m">是否包含的数据项</param>
        public static bool BitContain(int s, int m)
        {
            // Any shared bit counts. When the shared bits include the sign bit, the result is
            // negative and this returns false.
            return (s & m) > 0;
        }

        /// <summary>
        /// 按位取值，index大于1时返回-1
        /// </summary>
        /// <param name="input"> 按位取值的字节 eg: 0110 1100</param>
        /// <param name="index"> 按位取值的部分</param>
        public static int BitGetValue(byte input, int index)
        {
            if (index > 1)
            {
                return -1;
            }

            var val = input >> index; // 右移动
            val &= 1;

            return val;
        }
    }
}
