/*
 * Converts objects to and from XML text with XmlSerializer and uses that round trip to make
 * copies. Serialize lets exceptions propagate. Both Deserialize overloads and Copy log failures
 * and return default(T) or null. A copy therefore carries only the state XmlSerializer writes,
 * which is public read/write fields and properties.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Utils
{
    public class XmlUtil
    {
        /// <summary>
        /// 对象 To XML字符串
        /// </summary>
        public static string Serialize(Object obj)
        {
            StringWriter sw = new StringWriter();
            // The runtime type is used, so an instance of a derived class is written as that
            // class. A null obj throws here.
            XmlSerializer xmldes = new XmlSerializer(obj.GetType());
            xmldes.Serialize(sw, obj);
            return sw.ToString();
        }

        /// <summary>
        /// XML字符串 To 对象
        /// </summary>
        public static T Deserialize<T>(string xmlString)
        {
            try
            {
                XmlSerializer xmldes = new XmlSerializer(typeof(T));
                StringReader sr = new StringReader(xmlString);
                // The result is cast to T. A cast failure is caught below like a parse failure.
                return (T)xmldes.Deserialize(sr);
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
            // default(T) is null for reference types and zero-like for value types; an int gives
            // 0.
            return default(T);

        }

        /// <summary>
        /// XML字符串 To 对象
        /// </summary>
        public static Object Deserialize(string xmlString, Type targetType)
        {
            try
            {

                XmlSerializer xmldes = new XmlSerializer(targetType);
                StringReader sr = new StringReader(xmlString);
                return xmldes.Deserialize(sr);
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
            return null;
        }

        /// <summary>
        /// 拷贝
        /// </summary>
        public static object Copy(object target)
        {
            try
            {
                // The runtime type drives both directions, so the copy has the same concrete type
                // as target. A null target throws, and the catch turns that into a null result.
                return Deserialize(Serialize(target), target.GetType());
            }
            catch (Exception ex)
            {
                LogUtil.Log(ex);
            }
            return null;

        }
    }
}
