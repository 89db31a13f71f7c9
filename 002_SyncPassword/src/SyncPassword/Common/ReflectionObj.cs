using System;
using System.Reflection;

namespace SyncPassword
{
    class ReflectionObj
    {
        /// <summary>
        /// The private constructor means the class is used only through its static methods.
        /// </summary>
        private ReflectionObj()
        {
        }

        /// <summary>
        /// constructor 생성
        /// </summary>
        /// <param name="assembly">System.Reflection.Assembly 객체</param>
        /// <param name="fullTypeName">namespace까지 포함한 객체의 이름</param>
        /// <param name="parameter">생성자 인자</param>
        /// <returns>생성된 object, 실패시 null return</returns>
        public static object CreateInstance(Assembly assembly, string fullTypeName, object[] parameter)
        {
            try
            {
                if (null == assembly)
                {
                    return null;
                }
                else if (String.IsNullOrEmpty(fullTypeName))
                {
                    return null;
                }
                // Assembly.GetType returns null for an unknown name. Activator.CreateInstance then
                // throws, and the catch turns this into a null result, just as it does when no
                // constructor matches the parameter array.
                Type type = assembly.GetType(fullTypeName);
                // A null parameter array selects the parameterless constructor.
                return Activator.CreateInstance(type, parameter);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// constructor를 호출하기 위한 함수 type.GetConstructer(parameterTyps)의 wraping 함수이다.
        /// </summary>
        public static ConstructorInfo GetConstructor(Type type, Type[] parameterTypes)
        {
            try
            {
                if (null == type)
                {
                    return null;
                }

                // Type.GetConstructor looks only at public instance constructors and returns null
                // when none matches. A null parameterTypes array makes it throw, which is caught
                // and also yields null.
                ConstructorInfo constructorInfo = type.GetConstructor(parameterTypes);
                return constructorInfo;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 특정 type의 특정 메서드 정보를 가져온다.
        /// </summary>
        /// <param name="type">System.Reflection.Assembly.GetType()의 결과</param>
        /// <param name="methodName">메서드 명</param>
        /// <param name="parameterTypes">null 이면 중복된 메서드가 없다는 가정하에 methodName에 해당하는 메서드 정보를 return하며
        /// 중복된 메서드가 있을 경우 null을 return한다.
        /// parameterTypes가 주어지면 매칭되는 type[]의 메서드 정보를 return한다.</param>
        /// <returns>methodName에 해당하는 메서드 정보를 return하며 methodName의 파라미터 정보가 parameterTypes과 매칭되지 않으면 null을 return한다.</returns>
        public static MethodInfo GetMethod(Type type, string methodName, Type[] parameterTypes)
        {
            if (null == type)
            {
                return null;
            }
            if (String.IsNullOrEmpty(methodName))
            {
                return null;
            }
            try
            {
                MethodInfo methodInfo = null;
                if (null == parameterTypes)
                {
                    // The name-only overload throws AmbiguousMatchException when overloads exist,
                    // and the catch maps that to null. Both overloads search public members only.
                    methodInfo = type.GetMethod(methodName);
                }
                else
                {
                    methodInfo = type.GetMethod(methodName, parameterTypes);
                }
                return methodInfo;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 특정 type의 특정 메서드 정보를 가져온다. GetMethod(Type type, string methodName, Type[] parameterTypes)의 wraping 함수이다.
        /// </summary>
        /// <param name="assembly">System.Reflection.Assembly 객체</param>
        /// <param name="fullTypeName">namespace를 포함한 type 이름</param>
        /// <param name="methodName">메서드 명</param>
        /// <param name="parameterTypes">null 이면 중복된 메서드가 없다는 가정하에 methodName에 해당하는 메서드 정보를 return하며
        /// 중복된 메서드가 있을 경우 null을 return한다.
        /// parameterTypes가 주어지면 매칭되는 type[]의 메서드 정보를 return한다.</param>
        /// <returns>특정 type 및 methodName의 메서드 정보를 return한다.</returns>
        public static MethodInfo GetMethod(Assembly assembly, string fullTypeName, string methodName, Type[] parameterTypes)
        {
            if (null == assembly)
            {
                return null;
            }
            else if (String.IsNullOrEmpty(fullTypeName) || String.IsNullOrEmpty(methodName))
            {
                return null;
            }
            try
            {
                // An unknown type name gives a null Type, which the overload above rejects by
                // returning null.
                Type type = assembly.GetType(fullTypeName);
                return GetMethod(type, methodName, parameterTypes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static MethodInfo GetMethodByObj(object obj, string methodName, Type[] parameterTypes)
        {
            if (null == obj)
            {
                return null;
            }
            if (String.IsNullOrEmpty(methodName))
            {
                return null;
            }
            try
            {
                // This uses the object's runtime type, so methods declared on a derived class are
                // found even when obj is held through a base-class reference.
                Type type = obj.GetType();
                return GetMethod(type, methodName, parameterTypes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static object GetPropertyValueByObj(object obj, string propertyName)
        {
            if (null == obj)
            {
                return null;
            }
            if (String.IsNullOrEmpty(propertyName))
            {
                return null;
            }
            try
            {
                // GetProperty(string) finds only public properties and returns null when the name
                // is missing. The next call then throws NullReferenceException, and the caller
                // gets null, the same result as a property whose value is null.
                PropertyInfo propertyInfo = obj.GetType().GetProperty(propertyName);
                return propertyInfo.GetValue(obj, null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool SetPropertyValueByObj(object obj, string propertyName, object value)
        {
            if (null == obj)
            {
                return false;
            }
            if (String.IsNullOrEmpty(propertyName))
            {
                return false;
            }
            try
            {
                PropertyInfo propertyInfo = obj.GetType().GetProperty(propertyName);
                // SetValue throws on a read-only property or a value of the wrong type, and both
                // cases return false.
                propertyInfo.SetValue(obj, value, null);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static object GetFieldValueByObj(object obj, string fieldName)
        {
            if (null == obj)
            {
                return null;
            }
            if (String.IsNullOrEmpty(fieldName))
            {
                return null;
            }
            try
            {
                // Only public fields are found; a missing field makes the next call throw, so the
                // method returns null.
                FieldInfo fieldInfo = obj.GetType().GetField(fieldName);
                return fieldInfo.GetValue(obj);
            }
            catch (Exception exc)
            {
                return null;
            }
        }

        public static bool SetFieldValueByObj(object obj, string fieldName, object value)
        {
            if (null == obj)
            {
                return false;
            }
            if (String.IsNullOrEmpty(fieldName))
            {
                return false;
            }
            try
            {
                FieldInfo fieldInfo = obj.GetType().GetField(fieldName);
                // A missing field, or a value that cannot be assigned to the field's type, ends in
                // the catch and returns false.
                fieldInfo.SetValue(obj, value);
                return true;
            }
            catch (Exception exc)
            {
                return false;
            }
        }

        public static int? GetEnumValue(Assembly assembly, string fullEnumName, string fieldName)
        {
            if (null == assembly)
            {
                return null;
            }
            if (String.IsNullOrEmpty(fullEnumName) || String.IsNullOrEmpty(fieldName))
            {
                return null;
            }
            try
            {
                Type type = assembly.GetType(fullEnumName);
                // Enum.Parse is case-sensitive and also accepts a numeric string or
                // comma-separated flag names. For example, for an enum declared { A, B },
                // fieldName "B" gives 1. An unknown type or name, or an underlying value outside
                // the int range, throws and returns null.
                Object enumValue = Enum.Parse(type, fieldName);
                return Convert.ToInt32(enumValue);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static String GetAssemblyCopyright(Assembly asm)
        {
            if (asm == null)
                return String.Empty;

            try
            {
                // Attributes are matched by exact runtime type, and the first
                // AssemblyCopyrightAttribute found is returned. An assembly without one yields an
                // empty string.
                object[] customAttrs = asm.GetCustomAttributes(false);
                foreach (object attr in customAttrs)
                {
                    if (attr.GetType() == typeof(AssemblyCopyrightAttribute))
                    {
                        AssemblyCopyrightAttribute attrCopyright = (AssemblyCopyrightAttribute)attr;
                        return attrCopyright.Copyright;
                    }
                }

                return String.Empty;
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

        public static String GetAssemblyTrademark(Assembly asm)
        {
            if (asm == null)
                return String.Empty;

            try
            {
                // This is the same scan as GetAssemblyCopyright, applied to
                // AssemblyTrademarkAttribute.
                object[] customAttrs = asm.GetCustomAttributes(false);
                foreach (object attr in customAttrs)
                {
                    if (attr.GetType() == typeof(AssemblyTrademarkAttribute))
                    {
                        AssemblyTrademarkAttribute attrTrademark = (AssemblyTrademarkAttribute)attr;
                        return attrTrademark.Trademark;
                    }
                }

                return String.Empty;
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }
    }
}
