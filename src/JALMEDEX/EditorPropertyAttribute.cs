/*
 * Marks a property, at most once, with a display name, a property type and optional edit,
 * description and deprecation info. Any reader of these values is outside this file; the
 * constructor defaults Edit to true and leaves Description and Deprecated null until set as named
 * arguments.
 */
using System;

namespace JALMEDEX
{
    // 编辑器属性描述
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class EditorPropertyAttribute : Attribute
    {
        private string m_propertyName;
        private EnumPropertyType m_propertyType;
        private bool m_edit;
        private string m_description;
        private string m_deprecated;

        public EditorPropertyAttribute(string name, EnumPropertyType type)
        {
            m_propertyName = name;
            m_propertyType = type;
            m_edit = true;
            m_description = null;
            m_deprecated = null;
        }

        public string PropertyName
        {
            get { return m_propertyName; }
            set { m_propertyName = value; }
        }

        public EnumPropertyType PropertyType
        {
            get { return m_propertyType; }
            set { m_propertyType = value; }
        }

        public bool Edit
        {
            get { return m_edit; }
            set { m_edit = value; }
        }

        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        public string Deprecated
        {
            get { return m_deprecated; }
            set { m_deprecated = value; }
        }
    }
}
