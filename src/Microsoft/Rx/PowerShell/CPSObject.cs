/*
 * Holds string-only snapshots of objects and their named properties. CPSProperty records a name, a
 * type name, a text value and a null flag. CPSObject records a base type, a text value and a table
 * of CPSProperty entries keyed by name, which callers can read by name, by position or as the
 * whole table.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace Microsoft.Rx.PowerShell
{
    class CPSProperty
    {
        string m_name;
        string m_typeName;
        string m_value;
        bool m_isNull;
        public string GetName()
        {
            return m_name;
        }
        public void SetName(string m_name)
        {
            this.m_name = m_name;
        }
        public string GetDataType()
        {
            return m_typeName;
        }
        public void SetDataType(string type)
        {
            m_typeName = type;
        }
        public string GetValue()
        {
            return m_value;
        }
        public void SetValue(string m_value)
        {
            this.m_value = m_value;
        }
        public bool GetIsNull()
        {
            return m_isNull;
        }
        public void SetIsNull(bool m_isNull)
        {
            this.m_isNull = m_isNull;
        }
        /// <summary>
        /// Copies all four fields into a new instance; strings are immutable, so the copy shares no
        /// changeable state.
        /// </summary>
        public object Clone()
        {
            CPSProperty sp = new CPSProperty();
            sp.m_name = m_name;
            sp.m_typeName = m_typeName;
            sp.m_value = m_value;
            sp.m_isNull = m_isNull;
            return sp;
        }
    }

    class CPSObject
    {
        string m_baseType;
        string m_value;
        Hashtable m_properties;

        public string GetBaseType()
        {
            return m_baseType;
        }
        public void SetBaseType(string type)
        {
            m_baseType = type;
        }
        public string GetValue()
        {
            return m_value;
        }
        public void SetValue(string m_value)
        {
            this.m_value = m_value;
        }
        /// <summary>
        /// A property whose name is already present replaces the earlier entry, so each name is
        /// stored once.
        /// </summary>
        public void AddProperty(CPSProperty prop)
        {
            m_properties[prop.GetName()] = prop;
        }

        /// <summary>
        /// Position follows the Hashtable's enumeration order, not insertion order, and an index
        /// outside 0 to Count-1 throws IndexOutOfRangeException.
        /// </summary>
        public CPSProperty GetProperty(int index)
        {
            CPSProperty[] props = new CPSProperty[m_properties.Count];
            m_properties.Values.CopyTo(props, 0);
            return props[index];
        }

        /// <summary>
        /// Returns null when no property has that name.
        /// </summary>
        public CPSProperty GetProperty(string name)
        {
            return (CPSProperty)m_properties[name];
        }
        public Hashtable GetProperties()
        {
            // Returns the live table, so a caller's edits change this object.
            return m_properties;
        }

        public CPSObject()
        {
            m_baseType = m_value = "";
            m_properties = new Hashtable();
        }
    }
}
