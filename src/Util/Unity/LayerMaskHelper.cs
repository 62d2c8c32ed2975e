namespace Util.Unity
{
    public static class LayerMaskHelper
    {
        /// <summary>
        /// The mask of the named layer, so that masks can be OR-ed together.
        /// </summary>
        public static int NameToLayer(string name)
        {
            return 1 << UnityEngine.LayerMask.NameToLayer(name);
        }
    }
}
