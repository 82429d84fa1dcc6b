using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;

namespace Synoro.Products.Common.Util
{
	/// <summary>
	/// Turns resource text with Bold, Italic, Underline, LineBreak and Hyperlink tags into WPF
	/// inlines. Tag names are compared case-sensitively and must appear exactly as in the switch
	/// below.
	/// </summary>
	public class StringToInlineConverter
	{
		/// <summary>
		/// The <see cref="FrameworkElement"/> in which the Inline is later assigned.
		/// </summary>
		public FrameworkElement Container { get; set; }

		#region Private Methods

		/// <summary>
		/// Will traverse the value string recursively and transform the <see cref="Inline"/> opening and closing tags
		/// into their <see cref="Inline"/> counterparts
		/// </summary>
		/// <param name="value">The value to translate</param>
		/// <returns>The entire string as one <see cref="Inline"/></returns>
		private Inline Traverse(string value)
		{
			// One section means the whole string is either a single tagged element or plain text;
			// several sections are wrapped in a Span.
			var allSections = SplitIntoSections(value);

			Inline inl;
			if (allSections.Length.Equals(1))
			{
				var testString = allSections[0];

				string entireTokenTag;
				int startIndex, endIndex;
				if (GetTokenInfo(testString, out entireTokenTag, out startIndex, out endIndex))
				{
					string tag = GetTagName(entireTokenTag);
					string tagend = GetTagEndName(tag);

					string token;

					// A self-closing tag has nothing between its brackets and a closing tag, so
					// its token stays null.
					if(entireTokenTag.Length.Equals(endIndex - startIndex))
					{
						token = null;
					}
					else
					{
						// The tag content lies between the opening tag and the closing tag. For
						// "<Bold>Hi</Bold>", it starts at 6 and is 15 - 6 - 7 = 2 characters long,
						// which gives "Hi".
						token = testString.Substring(entireTokenTag.Length, testString.Length - entireTokenTag.Length - tagend.Length);
					}

					switch (tag)
					{
						case "<Bold>":
							inl = new Bold(Traverse(token));
							break;
						case "<Italic>":
							inl = new Italic(Traverse(token));
							break;
						case "<Underline>":
							inl = new Underline(Traverse(token));
							break;
						case "<LineBreak/>":
							inl = new LineBreak();
							break;
						case "<Hyperlink>":
							inl = new Hyperlink(Traverse(token));
							break;
						default:
							// An unknown tag is kept as literal text, tags included.
							inl = new Run(testString);
							break;
					}

					// If the opening tag is longer than the bare tag name, it carries attributes
					// such as "<Hyperlink Name=x>".
					if (entireTokenTag.Length != tag.Length)
					{
						HandleAttributes(inl, entireTokenTag);
					}

					return inl;
				}
				else
				{
					return new Run(testString);
				}
			} //überprüft, ob es sich um einen lediglich Run handelt oder es ggf. weitere Extras gibt

			var result = new Span();
			//create Span to return multiple inlines

			foreach (var section in allSections)
			{
				result.Inlines.Add(Traverse(section));
			}
			//(Input wird in Spans aufgeteilt, falls Tags ineinander verschachtelt sind,
			//Spans liefern rekursiv ihren Inhalt)

			return result;
		}
		//traverses through String until the End is reached, consisting of an entire inline or Run, depending

		/// <summary>
		/// Will collect attributes and their data from a simple tag and set appropriate values to the resulting <see cref="Inline"/>
		/// </summary>
		/// <param name="inl">The <see cref="Inline"/> which will receive the attribute's data</param>
		/// <param name="token">The tag to retrieve the inner data from</param>
		private void HandleAttributes(Inline inl, string token)
		{
			const string AttributesFilterPattern = "(\\S+)=[\"']?((?:.(?![\"']?\\s+(?:\\S+)=|[>\"']))+.)[\"']?";
			//RegEx for attributes in Inline Tags

			foreach (Match item in Regex.Matches(token, AttributesFilterPattern))
			{
				// The value is everything after the key and "=", without any surrounding quotes.
				string key = item.Groups[0].Value.Substring(0, item.Groups[0].Value.IndexOf("="));
				string val = item.Groups[0].Value.Substring(key.Length + 1).Trim('"', '\'');

				Type type = inl.GetType();
				// An attribute name is first looked up as a property of the inline's runtime type
				// and, failing that, as an event.
				PropertyInfo prop = type.GetProperty(key);

				if (prop != null)
				{
					// check to see if the underlying type is an object type
					if (prop.PropertyType == typeof(object))
					{
						// assume a string value
						prop.SetValue(inl, val, null);
					}
					else
					{
						// use assocated TypeConverter to do the conversion
						var foo = TypeDescriptor.GetConverter(prop.PropertyType);
						try
						{
							// A value the type converter rejects is ignored, so the property keeps
							// its default.
							object value = foo.ConvertFrom(val);
							prop.SetValue(inl, value, null);
						}
						catch
						{
						}
					}
				}
				else //if it's not a property, it must be an event (which only applies to hyperlinks own within this converter)
				{
					EventInfo eventInfo = type.GetEvent(key);
					// The handler is looked up on the Container, so Container must be set before
					// Transform whenever a tag names an event.
					MethodInfo methodInfo = FindMethod(Container.GetType(), val);

					if(methodInfo != null)
					{
						Delegate delg = Delegate.CreateDelegate(eventInfo.EventHandlerType, Container, methodInfo);
						eventInfo.AddEventHandler(inl, delg);
					}
				}
			}
		}

		/// <summary>
		/// Searches the declared methods of the type, then each base type, and returns the first
		/// method whose name contains the value. A partial match is enough, so a short value can
		/// bind to an unintended method.
		/// </summary>
		private MethodInfo FindMethod(Type type, string val)
		{
			var methodInfos = type.GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			foreach (var item in methodInfos)
			{
				if (item.Name.Contains(val))
					return item;
			}
			
			if (type.BaseType != null)
				return FindMethod(type.BaseType, val);

			return null;
		}

		/// <summary>
		/// Will find an entire <see cref="Inline"/>'s tag in a string and return it separated from the initial string.
		/// </summary>
		/// <param name="value">The string to extract the token from</param>
		/// <param name="token">The entire token tag which was found in the string as an out parameter</param>
		/// <param name="startIndex">The tokens start index in the initial string where the tag was found as an out parameter</param>
		/// <param name="endIndex">The tokens end index in the initkal string where the entire tag name ends as an out parameter</param>
		/// <returns>False if there is no tag found. True if there is one. (tokenQueryResult)</returns>
		private bool GetTokenInfo(string value, out string token, out int startIndex, out int endIndex)
		{
			token = null;
			endIndex = -1;

			// Only the first '<' and the first '>' after it are used. Text containing a lone
			// '<' or '>' can therefore be misread as a tag.
			startIndex = value.IndexOf("<");
			if (startIndex < 0) return false;
			int endMarkerIndex = value.IndexOf(">", startIndex);
			if (endMarkerIndex < 0) return false;

			token = value.Substring(startIndex, endMarkerIndex - startIndex + 1);
			if (token.EndsWith("/>"))
			{
				endIndex = startIndex + token.Length;
				return true;
			}

			string tagEndName = GetTagEndName(token);
			// Counts nested tags of the same name, so "<Bold>a<Bold>b</Bold></Bold>" ends at the
			// outer closing tag.
			int levelsDepth = 0;
			int indexOfThisToken = -1;
			int indexOfTagEndName = -1;
			int currentIndex = 0;
			do
			{
				indexOfThisToken = value.IndexOf(token, currentIndex);
				indexOfTagEndName = value.IndexOf(tagEndName, currentIndex);

				if (indexOfThisToken >= 0 && indexOfThisToken < indexOfTagEndName)
				{
					levelsDepth++;
					currentIndex = indexOfThisToken + token.Length;
				}
				else if (indexOfTagEndName >= 0 && levelsDepth > 0)
				{
					levelsDepth--;
					currentIndex = indexOfTagEndName + tagEndName.Length;
				}
				else
				{
					// An unmatched or unclosed tag makes this return false, and the caller then
					// treats the text as a plain run.
					return false;
				}
			} while(levelsDepth > 0);

			// The end index points just past the matching closing tag.
			endIndex = currentIndex;
			return true;
		}

		/// <summary>
		/// Will create a tag name from simple to end tag, e.g. from 'italic' to '/italic'
		/// </summary>
		/// <param name="entireTokenTag">The entire tag name, can be 'italic attribute1=value2'</param>
		/// <returns>The closing tag name from the initial tokenTag</returns>
		private string GetTagEndName(string entireTokenTag)
		{
			string tagName = GetTagName(entireTokenTag);
			// "<Bold>" becomes "</Bold>".
			tagName = tagName.Insert(1, "/");

			return tagName;
		}

		/// <summary>
		/// Will return the tag name from the entire token's tag, e.g. from 'italic attribute=value1' to 'italic'.
		/// This is used when forming the entire end tag name and finding attributes
		/// </summary>
		/// <param name="entireTokenTag">The entire tag name, can be 'italic attribute1=value2'</param>
		/// <returns>The simple tag name from the initial tokenTag. In above case it is 'italic'</returns>
		private string GetTagName(string entireTokenTag)
		{
			if (!entireTokenTag.Contains(" "))
				return entireTokenTag;

			// Everything from the first space up to, but not including, the final '>' is cut, so
			// "<Italic a=b>" becomes "<Italic>".
			string simpleTagName = entireTokenTag.Remove(entireTokenTag.IndexOf(" "), entireTokenTag.Length - entireTokenTag.IndexOf(" ") - 1);
			return simpleTagName;
		}

		/// <summary>
		/// Will separate the initial input into sections, so that only foreign tags are at the left and right of an Inline tag.
		/// Necessary to prevent an exception which is raised when a startIndex/endIndex of an Inline tag is not found because there
		/// is an Inline-Tag at the start and / or end of the initial string.
		/// Also necessary to create <see cref="Run"/> inlines in between of opening and closing <see cref="Inline"/> tags. Those
		/// will be traversed recursively.
		/// </summary>
		/// <param name="value">The initial string which contains any number of inline tags ant their text</param>
		/// <returns>An array of the separated sections, e.g. from 'Hello <italic>World!</italic>' to '{ 'Hello ', '<italic>World!</italic>' }',
		/// or to '{ 'Hello ', '<italic>World?</italic>', '!' }'</returns>
		private string[] SplitIntoSections(string value)
		{
			List<string> result = new List<string>();

			// Each pass removes leading plain text and one complete tagged element. Whatever
			// remains after the last tag becomes a final section.
			while (!string.IsNullOrEmpty(value))
			{
				string entireTokenTag;
				int startIndex, endIndex;
				if (GetTokenInfo(value, out entireTokenTag, out startIndex, out endIndex))
				{
					if (startIndex > 0)
					{
						result.Add(value.Substring(0, startIndex));
					}
					result.Add(value.Substring(startIndex, endIndex - startIndex));
					value = value.Substring(endIndex);
				}
				else
				{
					result.Add(value);
					value = null;
				}
			}

			return result.ToArray();
		}
		#endregion

		#region Inheritance

		/// <summary>
		/// Will convert a string containing tags for multiple <see cref="Inline"/>s into a single <see cref="Inline"/>.
		/// Line breaks in the text are removed first.
		/// </summary>
		/// <param name="text">The original string that contains any number of Inline tags</param>
		/// <returns>The entire string as one <see cref="Inline"/></returns>
		public Inline Transform(string text)
		{
			// Line breaks in the source text are dropped; a visible break must use <LineBreak/>.
			text = text.Replace("\n", "").Replace("\r", "");
			return Traverse(text);
		}
		#endregion
	}
}
