// Stand-in for UnityEngine.QualitySettings (the current quality level; starts at the highest).
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private static int level = names.Length - 1;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            level = Mathf.Clamp(index, 0, names.Length - 1);
        }
    }
}
