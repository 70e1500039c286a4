// Stand-in for the outside RSG.Base.Extensions and RSG.Base.Attributes assemblies: the
// extension methods and the icon attribute that src/ calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Xml.Linq;

namespace RSG.Base.Extensions
{
    /// <summary>
    /// Extensions on sequences.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// True when the sequence holds no element.
        /// </summary>
        public static bool None<T>(this IEnumerable<T> source)
        {
            return !source.Any();
        }
    }

    /// <summary>
    /// Extensions on XML elements.
    /// </summary>
    public static class XElementExtensions
    {
        /// <summary>
        /// Reads the value of the named child element; the default is returned when the element
        /// is missing or its value does not parse. Enums are read as integers.
        /// </summary>
        public static T GetSubElementValue<T>(this XElement element, string name, T defaultValue)
        {
            XElement child = element?.Element(name);
            if (child == null)
            {
                return defaultValue;
            }

            string text = child.Value;
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (type == typeof(string))
                {
                    return (T)(object)text;
                }

                if (type.IsEnum)
                {
                    return (T)Enum.ToObject(type, Int32.Parse(text, CultureInfo.InvariantCulture));
                }

                if (type == typeof(bool))
                {
                    return (T)(object)Boolean.Parse(text);
                }

                return (T)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException)
            {
                return defaultValue;
            }
        }
    }

    /// <summary>
    /// Extensions for IP addresses.
    /// </summary>
    public static class IPAddressExtensions
    {
        /// <summary>
        /// The machine's first IPv4 address, else the loopback address.
        /// </summary>
        public static IPAddress GetLocalIPAddress()
        {
            try
            {
                IPAddress address = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up &&
                                n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Select(a => a.Address)
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                return address ?? IPAddress.Loopback;
            }
            catch (NetworkInformationException)
            {
                return IPAddress.Loopback;
            }
        }
    }

    /// <summary>
    /// Extensions on enum values.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// The attribute of the given type on the enum value's field, or null; for a value with
        /// aliases, the first of its fields that has one.
        /// </summary>
        public static T GetAttributeOfType<T>(this Enum value) where T : Attribute
        {
            return value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => value.Equals(f.GetValue(null)))
                .Select(f => f.GetCustomAttribute<T>())
                .FirstOrDefault(a => a != null);
        }
    }
}

namespace RSG.Base.Attributes
{
    /// <summary>
    /// Gives an enum value a small icon that shows the given short label; the icon itself is
    /// drawn by the GetIcon extension in RSG.Editor.Extensions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DisplayIconAttribute : Attribute
    {
        public DisplayIconAttribute(string label)
        {
            Label = label;
        }

        public string Label { get; }
    }
}
