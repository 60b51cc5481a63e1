/*
 * Holds the display settings and the list of hidden process names that ProcessMgr.GetProcesses
 * checks, and stores them in an XML file. LoadUsers reads the settings from attributes of the root
 * element and appends each User element's Name to the list. SaveUsers rewrites the whole file from
 * the current state, but only when m_bDirty marks a change since the last load or save. HideUser
 * adds a name only if it is absent and ShowUser removes one, and each sets m_bDirty when it
 * changes the list.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace ObneZo
{
	/// <summary>
	/// RenvotoUserMgr
	/// </summary>
	public class RenvotoUserMgr
	{
		/// <summary>
		/// Starts true, so SaveUsers writes even if nothing has changed since construction; a
		/// successful LoadUsers or SaveUsers clears it.
		/// </summary>
		public bool m_bDirty = true;
		public bool m_bShowHidden = false;
		public bool m_bAutoSwitch = true;
		public bool m_bAutoRefresh = true;
		public bool m_bSelectToActive = true;
		/// <summary>
		/// These defaults apply until LoadUsers replaces them from the Threshold and CoolTime
		/// attributes.
		/// </summary>
		public int m_iThreshold = 250;
		public int m_iCoolTime = 1000;

		/// <summary>
		/// Set by LoadUsers only when the file exists, and SaveUsers writes to this path.
		/// </summary>
		public string m_xmlPath = "";
		public ArrayList m_Users = new ArrayList();
		public RenvotoUserMgr()
		{
		}

		/// <summary>
		/// IndexOf compares with Equals, so names are case-sensitive; GetProcesses looks names up
		/// in lowercase.
		/// </summary>
		public bool HideUser(string userName )
		{
			if (m_Users == null)
			{
				return false;
			}
			if (m_Users.IndexOf( userName ) < 0)
			{
				m_Users.Add( userName );
				m_bDirty = true;
				return true;
			}
			return false;
		}
		public bool ShowUser(string userName )
		{
			if (m_Users == null)
			{
				return false;
			}
			int index = m_Users.IndexOf( userName );
			if (index >= 0)
			{
				m_Users.RemoveAt( index );
				m_bDirty = true;
				return true;
			}
			return false;
		}
		public bool HasUser(string userName )
		{
			if (m_Users == null)
			{
				return false;
			}
			return m_Users.IndexOf( userName ) >= 0;
		}
		/// <summary>
		/// Returns false and changes no field when the file is missing; each of the five root
		/// attributes must be present, or the .Value access on a null attribute throws.
		/// </summary>
		public bool LoadUsers( string xmlPath )
		{
			if (!File.Exists(xmlPath))
			{
				return false;
			}
			this.m_xmlPath = xmlPath;
			// FileShare.ReadWrite lets the file open while other handles read or write it, and the
			// finally closes the stream even if parsing throws.
			FileStream fileStream = new FileStream(this.m_xmlPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			XmlDocument myXmlDoc = new XmlDocument();
			// With no resolver set, Load does not fetch external DTDs or entities.
			myXmlDoc.XmlResolver = null;
			try
			{
				myXmlDoc.Load(fileStream);
			}
			finally
			{
				fileStream.Close();
			}
			// Convert.ToBoolean accepts "True" and "False" in any case, which matches what
			// SaveUsers writes with bool.ToString.
			this.m_bAutoSwitch = Convert.ToBoolean(myXmlDoc.DocumentElement.Attributes["AutoSwitch"].Value);
			this.m_bAutoRefresh = Convert.ToBoolean(myXmlDoc.DocumentElement.Attributes["AutoRefresh"].Value);
			this.m_bSelectToActive = Convert.ToBoolean(myXmlDoc.DocumentElement.Attributes["SelectToActive"].Value);
			this.m_iThreshold = Convert.ToInt32(myXmlDoc.DocumentElement.Attributes["Threshold"].Value);
			this.m_iCoolTime = Convert.ToInt32(myXmlDoc.DocumentElement.Attributes["CoolTime"].Value);
			XmlNodeList users = myXmlDoc.GetElementsByTagName("User");
			for (int i = 0; i < users.Count; i++)
			{
				// Names are appended to whatever the list already holds, without the duplicate
				// check that HideUser applies.
				m_Users.Add(users[i].Attributes["Name"].Value);
			}
			this.m_bDirty = false;
			return true;
		}
		public bool SaveUsers()
		{
			// A false result means nothing was written, either because nothing changed or because
			// saving failed.
			if (!m_bDirty)
			{
				return false;
			}
			XmlDocument xmlDoc = new XmlDocument();

			XmlNode node = xmlDoc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
			xmlDoc.AppendChild(node);

			// The file gets the AllUsers root with five setting attributes and one User child per
			// name, the same shape LoadUsers reads.
			XmlElement rootElement = xmlDoc.CreateElement("", "AllUsers", "");

			XmlAttribute attrAutoSwitch = xmlDoc.CreateAttribute("AutoSwitch");
			attrAutoSwitch.Value = m_bAutoSwitch.ToString();
			rootElement.Attributes.Append(attrAutoSwitch);

			XmlAttribute attrAutoRefresh = xmlDoc.CreateAttribute("AutoRefresh");
			attrAutoRefresh.Value = m_bAutoRefresh.ToString();
			rootElement.Attributes.Append(attrAutoRefresh);

			XmlAttribute attrSelectToActive = xmlDoc.CreateAttribute("SelectToActive");
			attrSelectToActive.Value = m_bSelectToActive.ToString();
			rootElement.Attributes.Append(attrSelectToActive);

			XmlAttribute attrThreshold = xmlDoc.CreateAttribute("Threshold");
			attrThreshold.Value = m_iThreshold.ToString();
			rootElement.Attributes.Append(attrThreshold);

			XmlAttribute attrCoolTime = xmlDoc.CreateAttribute("CoolTime");
			attrCoolTime.Value = m_iCoolTime.ToString();
			rootElement.Attributes.Append(attrCoolTime);

			xmlDoc.AppendChild(rootElement);

			if (m_Users != null)
			{
				for (int i = 0; i < m_Users.Count; i++)
				{
					XmlElement userElement = xmlDoc.CreateElement("", "User", "");
					XmlAttribute attrName = xmlDoc.CreateAttribute("Name");
					attrName.Value = (string)m_Users[i];
					userElement.Attributes.Append(attrName);

					rootElement.AppendChild(userElement);
				}
			}

			try
			{
				// A save error is shown in a message box instead of being thrown, and m_bDirty
				// stays true, so a later call tries again.
				xmlDoc.Save(m_xmlPath);
			}
			catch (Exception e)
			{
				MessageBox.Show("Failed to save user file " + m_xmlPath+" error:" + e.Message , "Save User");
				return false;
			}
			this.m_bDirty = false;
			return true;
		}
	}
}
