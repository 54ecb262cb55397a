using System;
using System.ComponentModel;
using System.Reflection;

namespace AppBase
{
    /// <summary>
    /// Converts enum values to the texts of their Description attributes and back. A value without
    /// a description is shown by its name.
    /// </summary>
    public static class EnumDescConverter
    {
        public static string GetDescription(this Enum value) => GetDescription<Enum>(value);

        public static string GetDescription<T>(T value)
        {
            if (value == null)
                return string.Empty;
            var field = value.GetType().IsEnum ? value.GetType().GetField(value.ToString()) : null;
            var attr = field?.GetCustomAttribute<DescriptionAttribute>();
            return attr != null ? attr.Description : value.ToString();
        }

        /// <summary>
        /// The descriptions of all values of T in the order of Enum.GetValues (by value; negative
        /// values last, as the callers that drop entries by index expect).
        /// </summary>
        public static string[] GetDescriptions<T>()
        {
            var values = Enum.GetValues(typeof(T));
            var result = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
                result[i] = GetDescription((T)values.GetValue(i));
            return result;
        }

        /// <summary>
        /// The value whose description (or name) is the given text.
        /// </summary>
        public static T GetValue<T>(string description)
        {
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var value = (T)field.GetValue(null);
                if (GetDescription(value) == description || field.Name == description)
                    return value;
            }
            throw new ArgumentException(description, nameof(description));
        }
    }
}
