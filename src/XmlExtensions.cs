namespace TVDataSourceLib
{
    using System;
    using System.Xml.Linq;

    /// <summary>
    /// Extensions on the XElement.
    /// </summary>
    public static class XmlExtensions
    {
        /// <summary>
        /// Gets an attribute, throws exception if missing.
        /// </summary>
        /// <param name="element">Element with the attribute.</param>
        /// <param name="attrName">Attribute name.</param>
        /// <exception cref="System.FormatException">
        /// Malformed xml element.
        /// </exception>
        /// <returns>Attribute value.</returns>
        public static string GetRequiredAttribute(this XElement element, string attrName)
        {
            var attribute = element.Attribute(attrName);
            if (attribute == null)
            {
                // The element's XML is included in the message to locate the bad entry.
                throw new FormatException("Malformed xml element: " + element);
            }

            return attribute.Value;
        }

        /// <summary>
        /// Gets the value of an element, using default value if missing.
        /// </summary>
        /// <param name="element">Element with the attribute.</param>
        /// <param name="attrName">Attribute name.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Attribute value.</returns>
        public static string GetOptionalAttribute(this XElement element, string attrName, string defaultValue)
        {
            var attribute = element.Attribute(attrName);
            if (attribute == null)
            {
                return defaultValue;
            }

            return attribute.Value;
        }
    }
}
