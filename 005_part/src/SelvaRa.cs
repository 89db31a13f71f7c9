/*
 * Holds a user ID, a GUID string, a method name and an ordered list of named string parameters,
 * and turns them into or out of an XML document with a Login root, one Method child and a Parm
 * element per parameter. The XML constructor parses that shape. The other constructors take the
 * values directly and check the GUID by building a System.Guid from it. AddParameter appends
 * parameters and keeps a running length total that GenerateXML uses to size its buffer before it
 * checks the fields and writes the document.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
namespace CydaNia
{
public class SelvaRa
	{
		#region Private Variable Declaration
		private string userid;
		private string guid;
		private string methodName;
		/// <summary>
		/// Parallel arrays: index i of parm_names pairs with index i of parm_value. Both stay null
		/// until the first AddParameter call.
		/// </summary>
		private string[] parm_names;
		private string[] parm_value;
		private int parm_count;
		/// <summary>
		/// Sum of the character lengths of every added name and value. For example, name "id" with
		/// value "42" adds 4.
		/// </summary>
		private int parmByteCount;
		#endregion

		public SelvaRa()
		{
			parm_count = 0;
		}

		/// <summary>
		/// A user ID that is empty or longer than 255 characters is stored as string.Empty. Only a
		/// FormatException from parsing the GUID is turned into an ArgumentException.
		/// </summary>
		public SelvaRa(string userid, string guid)
		{
			try
			{
				//verify the guid
				new Guid(guid);
					
				//must be less than 256
				if((userid.Length  > 255) || (userid.Length == 0))
					this.userid= string.Empty; 
				else
					this.userid = userid;
				
				this.guid = guid;
				parm_count = 0;
			}
			catch(FormatException)
			{
				throw new ArgumentException("Malformed GUID.","guid");
			}
		}

		public SelvaRa(string xmlMACmds)
		{
			try 
			{
				StringReader stringReader = new StringReader(xmlMACmds);
				XmlTextReader xmlReader = new XmlTextReader(stringReader);
				xmlReader.XmlResolver = null;
				// Assumes the first node is the XML declaration. Without one, the second Read
				// skips past Login and the check below fails.
				xmlReader.Read(); //read the prolog
				xmlReader.Read(); //read the login tag
				if(xmlReader.Name == "Login")
				{
					// MoveToAttribute(i) makes Name the attribute's name. GetAttribute then reads
					// that same attribute's value by name.
					for(int i = 0;i<xmlReader.AttributeCount;i++)
					{
						xmlReader.MoveToAttribute(i);
						if(xmlReader.Name == "UserID")
							userid = xmlReader.GetAttribute("UserID");
						else if(xmlReader.Name == "GUID")
						{
							guid = xmlReader.GetAttribute("GUID");
							//verify the guid
							new Guid(guid);
						}
							
					}
					xmlReader.Read();
					if(xmlReader.Name == "Method")
					{
				
						methodName = xmlReader.GetAttribute("name");
						// Each Parm adds one parameter, and ReadString consumes its text. The loop
						// stops at the first other node or at any exception, keeping the
						// parameters already added.
						while(xmlReader.Read())
						{
							 try
								{
								if(xmlReader.Name == "Parm")
									AddParameter(xmlReader.GetAttribute("name"),xmlReader.ReadString());
								else
									break;
								} 
							catch {break;}
						}
					}
					else 
						throw new ArgumentException("Malformed xml. Method tag missing.","xmlMACmds");
				}
				else
					throw new ArgumentException("Malformed xml. Login tag missing.","xmlMACmds");
			}
			catch
			{
				// Every failure above, including the Login and Method ArgumentExceptions, ends up
				// as this single message.
				throw new ArgumentException("Malformed xml.","xmlMACmds");
			}
		}

		/// <summary>
		/// A null GUID skips the check here, but GenerateXML later rejects it. Unlike the
		/// two-argument constructor, a bad user ID becomes "guestuser".
		/// </summary>
		public SelvaRa(string userid, string guid, string methodName)
		{
			try
			{
				//verify the guid
				if (guid!=null)
					new Guid(guid);
					
				if((userid.Length  > 255) || (userid.Length == 0))
					this.userid= "guestuser"; 
				else
					this.userid = userid;
				if((methodName.Length  > 255) || (methodName.Length == 0))
					throw new ArgumentException("ArgumentError","MethodName");
				else
					this.methodName = methodName;
				
				this.guid = guid;
				parm_count = 0;
			}
			catch(FormatException)
			{
				throw new ArgumentException("Malformed GUID.","guid");
			}
		}
		
		public string UserID
		{
			get
			{
				return userid;
			}
			set 
			{
				if((value.Length > 255) || (value.Length == 0))
				{
					userid = "guestuser";
				}
				else
				{
					userid = value;
				}
			}
		}
		
		public string GUID
		{
			get {return guid;}
			set
			{
				try
				{
					new Guid(value);
					guid = value;
				}
				catch
				{
					throw new ArgumentException("Malformed guid.","GUID");
				}
			}
		}

		public string MethodName
		{
			get
			{
				return methodName;
			}
			set
			{
				if((value.Length > 255) || (value.Length == 0))
				{
					throw new ArgumentException("MethodName must be less than 256 bytes.","MethodName");
				}
				else
				{
					methodName = value;
				}
			}
		}
		
		public int GetParmCount()
		{
			return parm_count;
		}

		/// <summary>
		/// Each call allocates arrays one longer and copies the old entries. With 2 parameters
		/// stored, a third call copies 2 entries, writes index 2 and sets the count to 3.
		/// </summary>
		public void AddParameter(string parameterName, string parameterValue)
		{
			string[] tempArrayName = new string[parm_count+1];
			string[] tempArrayValue = new string[parm_count+1];
		if((parameterName == null) || (parameterName.Length > 255) || (parameterName.Length == 0))
			{
				throw new ArgumentException("parameterName must be less than 256 bytes.","parameterName");
			}
			
			if(parameterValue == null)
				parameterValue = string.Empty;
			
			if(parm_count == 0)
			{
				parm_count++;
				parm_names = tempArrayName;
				parm_value = tempArrayValue;
				parm_names[0] = parameterName;
				parm_value[0] = parameterValue;
				parmByteCount = parmByteCount + parameterName.Length + parameterValue.Length;
				return;
			}

			Array.Copy(parm_names,0,tempArrayName,0,parm_count);
			Array.Copy(parm_value,0,tempArrayValue,0,parm_count);
			parm_names = tempArrayName;
			parm_value = tempArrayValue;
			parm_names[parm_count] = parameterName;
			parm_value[parm_count] = parameterValue;
			parm_count++;
			parmByteCount = parmByteCount + parameterName.Length + parameterValue.Length;
		}
		
		public string GetParameterName(int index)
		{
			// Only the upper bound is checked here. A negative index reaches the array access
			// directly.
			if(index < parm_count)
				return parm_names[index];

			throw new ArgumentException("Index is greater than parameter count.","index");
		}

		public string GetParameterValue(int index)
		{
			if(index < parm_count)
				return parm_value[index];
			

			throw new ArgumentException("Index is greater than parameter count.","index");
		}

		public string GetParameterValue(string parameterName)
		{
			// Returns the value of the first matching name, so a duplicate name is shadowed by the
			// earlier entry.
			for(int i=0; i < parm_names.Length; i++)
			{
				if(parm_names[i] == parameterName)
					return parm_value[i];
			}
			throw new ArgumentException("Parameter name not found.");
		}
		
		public bool ParameterExists(string parameterName)
		{
			// With no parameters added, parm_names is null. The resulting exception is caught and
			// the method returns false.
			try
			{
			for(int i =0;i < parm_names.Length; i++)
				{
					if(parm_names[i] == parameterName)
						return true;
				}
			}
			catch
			{
			}

			return false;
		}

		public string GenerateXML() 
		{
			// The 200 characters are headroom for the tags, user ID, GUID and method name on top
			// of the parameter text.
			int estimatedLength = 200 + parmByteCount;
			
			StringBuilder   xmlBuild        = new StringBuilder(estimatedLength);
            StringWriter    stringWriter    = new StringWriter(xmlBuild);
			
			// Writes the "guestuser" default back into the field, so it persists after this call.
			if(userid == null || userid.Length == 0)
			{
				userid="guestuser";
			}
			
			// 36 is the length of the hyphenated GUID form. Braced or hyphen-free forms that the
			// constructors accept fail here.
			if(guid == null || guid.Length != 36)
			{
				throw new ArgumentNullException("GUID","GUID is not defined.");
			}

			if(methodName == null || methodName.Length == 0)
			{
				throw new ArgumentNullException("MethodName","MethodName is not defined.");
			}
			
			try
			{
				XmlTextWriter 	xmlWriter = new XmlTextWriter(stringWriter);
			
			    xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("Login");
				xmlWriter.WriteAttributeString("UserID",userid);     
				xmlWriter.WriteAttributeString("GUID",guid);   
				xmlWriter.WriteStartElement("Method");
				xmlWriter.WriteAttributeString("name",methodName);
		
				for(int i =0;i<parm_count;i++)
				{
					xmlWriter.WriteStartElement("Parm");
					xmlWriter.WriteAttributeString("name",parm_names[i]);
					xmlWriter.WriteString(parm_value[i]);
					xmlWriter.WriteEndElement();
				}
	
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
				
				// Flush pushes buffered output into the StringBuilder before ToString reads it.
				xmlWriter.Flush();

				string temp =  stringWriter.ToString();
				
				xmlWriter.Close();
				return temp;
			}
			catch
			{
				// Any exception while writing produces null instead of a partial document.
				return null;
			}
		}    
	}
}
