using System;
using System.Collections;
using System.Xml;


namespace AMP.TaskPanel.Templates
{
	/// <summary>
	/// Summary description for TemplateLibraryGroupEntry.
	/// </summary>
    public class TemplateLibraryGroupEntry
	{
		private String entryName_ = null;		// The name of the entry associated with this instance
		private String wordML_ = null;

		/// this constructor just copies the passed in values
		public TemplateLibraryGroupEntry(String entryName, String wordML)
		{
			EntryName = entryName;
			WordML = wordML;
		}

		/// this constructor deserializes an entry from xml into this instance
		public TemplateLibraryGroupEntry(XmlElement entryNode)
		{
			// A missing entryName or wordML child makes SelectSingleNode return null and this read
			// throw. wordML is read as InnerXml so its markup survives and getAsXml can write it
			// back as is.
			EntryName = entryNode.SelectSingleNode("entryName").InnerText;
			this.wordML_ = entryNode.SelectSingleNode("wordML").InnerXml;
		}

        public String EntryName
        {
            set {entryName_ = value;}
            get {return entryName_;}
        }

        public String WordML
        {
            set {wordML_ = value;}
            get {return wordML_;}
        }

		public String getAsXml()
		{
			// EntryName is escaped. wordML goes in without escaping and must be well-formed
			// markup for the result to parse.
			return "<entry><entryName>" + System.Security.SecurityElement.Escape(EntryName) + "</entryName><wordML>" + wordML_ 
				+ "</wordML></entry>";
		}
	}

	/// <summary>
	/// Summary description for TemplateLibraryGroup.
	/// </summary>
	public class TemplateLibraryGroup
	{
		private String groupName_ = null;		// The group's name
		private Hashtable groupEntries_ = null;	// This associative array contains a list of the 
												// template library entries that belong to this group.


		/// this constructor creates a new entity with no entries
		public TemplateLibraryGroup(String groupName)
		{
			GroupName = groupName;
			GroupEntries = new System.Collections.Hashtable();
		}

		// Use this constructor to create a TemplateLibraryGroup
		// and at the same time populate it with entries carried over
		// from a previous group
		public TemplateLibraryGroup(String groupName, Hashtable groupEntries)
		{
			GroupName = groupName;
			// The table is shared, not copied. Later changes through either holder are seen by
			// both.
			GroupEntries = groupEntries;
		}

		// Use this constructor to deserialize a group and its entries out
		// from the xml which has been sent to the client
		public TemplateLibraryGroup(XmlElement groupNode)
		{
			// grab the group name
			GroupName = groupNode.SelectSingleNode("groupName").InnerText;

			// construct the group entries array
			GroupEntries = new System.Collections.Hashtable();

			// grab the list of all entries
			XmlNodeList entryNodes = groupNode.SelectNodes("groupEntries/entry");
            TemplateLibraryGroupEntry entry;
            foreach (XmlElement entryNode in entryNodes)
			{
				// create the entry
                entry = new TemplateLibraryGroupEntry(entryNode);

				// add the group to the list of entries
				GroupEntries.Add(entry.EntryName, entry);
			}

		}

		public void AddEntry(TemplateLibraryGroupEntry entry)
		{
			// insert the entry into the list
			GroupEntries.Add(entry.EntryName, entry);
		}
	
		public String getAsXml()
		{
			// start the xml string
			String tempString = "<group>" +
				"<groupName>" + System.Security.SecurityElement.Escape(this.GroupName) + "</groupName>" +
				"<groupEntries>";

            // Hashtable order is unspecified, so entries may be written in a different order than
            // they were added or read.
            foreach (String key in this.GroupEntries.Keys)
			{
                tempString = tempString + ((TemplateLibraryGroupEntry)GroupEntries[key]).getAsXml();
            }
			
            tempString = tempString + "</groupEntries></group>";
			return tempString;
		}

        // This is self-explanatory
        public String GroupName
        {
            set { groupName_ = value; }
            get { return groupName_; }
        }

        public Hashtable GroupEntries
        {
            set { groupEntries_ = value; }
            get { return groupEntries_; }
        }
	}
}
