using System;
using System.Collections.Generic;

internal static class HtmlParser
{
	/// <summary>
	/// Разобрать Html код в дерево блоков
	/// </summary>
	/// <param name="source">Html код</param>
	/// <returns>Корневой блок</returns>
	public static CssBox ParseDocument(string source)
	{
		CssBox root = CssBox.CreateBlock();
		CssBox curBox = root;
		int endIdx = 0;
		int startIdx = 0;
		while (startIdx >= 0)
		{
			int tagIdx = source.IndexOf('<', startIdx);
			if (tagIdx >= 0 && tagIdx < source.Length)
			{
				AddTextBox(source, startIdx, tagIdx, ref curBox);
				// A '<' or "<!" that ends the document is read as a tag with no '>'.
				if (tagIdx + 1 < source.Length && source[tagIdx + 1] == '!')
				{
					if (tagIdx + 2 < source.Length && source[tagIdx + 2] == '-')
					{
						startIdx = source.IndexOf("-->", tagIdx + 2);
						// When "-->" is missing, scanning stops and the text after the comment is
						// lost.
						endIdx = (startIdx > 0) ? (startIdx + 3) : (tagIdx + 2);
					}
					else
					{
						startIdx = source.IndexOf(">", tagIdx + 2);
						endIdx = (startIdx > 0) ? (startIdx + 1) : (tagIdx + 2);
					}
				}
				else
				{
					endIdx = ParseHtmlTag(source, tagIdx, ref curBox) + 1;
					// A tag with no closing '>' runs to the end of the document.
					if (endIdx == 0)
					{
						endIdx = source.Length;
					}
					if (curBox.HtmlTag != null && curBox.HtmlTag.Name.Equals("style", StringComparison.OrdinalIgnoreCase))
					{
						int styleStart = endIdx;
						// Style content is kept as one raw text box and is never split at '<'.
						// When "</style>" is missing, endIdx becomes -1, which ends the loop and
						// drops the trailing text.
						endIdx = source.IndexOf("</style>", endIdx, StringComparison.OrdinalIgnoreCase);
						if (endIdx > -1)
						{
							AddTextBox(source, styleStart, endIdx, ref curBox);
						}
					}
				}
			}
			// The loop stops once no '<' remains or the end position is not positive.
			startIdx = (tagIdx > -1 && endIdx > 0) ? endIdx : -1;
		}
		// Any text after the last tag is attached to the root, not to the current box.
		if (endIdx > -1 && endIdx < source.Length)
		{
			SubString endText = new SubString(source, endIdx, source.Length - endIdx);
			if (!endText.IsEmptyOrWhitespace())
			{
				CssBox.CreateBox(root, null, null).Text = endText;
			}
		}
		return root;
	}

	/// <summary>
	/// Добавить текстовый блок
	/// </summary>
	/// <param name="s">Html код</param>
	/// <param name="textPosition">Позиция начала текста</param>
	/// <param name="tagStart">Позиция начала тега</param>
	/// <param name="parser">Текущий блок</param>
	private static void AddTextBox(string s, int textPosition, int tagStart, ref CssBox parser)
	{
		SubString text = (tagStart > textPosition) ? new SubString(s, textPosition, tagStart - textPosition) : null;
		if (text != null)
		{
			CssBox.CreateBox(parser, null, null).Text = text;
		}
	}

	/// <summary>
	/// Извлечь тег и атрибуты
	/// </summary>
	/// <param name="s">Html код</param>
	/// <param name="textPosition">Позиция начала тега</param>
	/// <param name="parser">Текущий блок</param>
	/// <returns>Позиция конца тега</returns>
	private static int ParseHtmlTag(string s, int textPosition, ref CssBox parser)
	{
		int endIndex = s.IndexOf('>', textPosition + 1);
		if (endIndex > 0)
		{
			string text;
			Dictionary<string, string> attributes;
			// Length runs from '<' through '>' inclusive, less one for a self-closing '/'.
			// Example: "<br/>" at position 0 with '>' at 4 gives 4 - 0 + 1 - 1 = 4.
			int length = endIndex - textPosition + 1 - ((s[endIndex - 1] == '/') ? 1 : 0);
			if (ParseHtmlTag(s, textPosition, length, out text, out attributes))
			{
				if (!HtmlUtils.IsSingleTag(text) && parser.ParentBox != null)
				{
					// A closing tag moves the current box back up the tree. Tags listed as single
					// never open a box, so their closing form is ignored.
					parser = DomUtils.FindParent(parser.ParentBox, text, parser);
				}
			}
			else if (!string.IsNullOrEmpty(text))
			{
				bool isEmptyTag = HtmlUtils.IsSingleTag(text) || s[endIndex - 1] == '/';
				HtmlTag value = new HtmlTag(text, isEmptyTag, attributes);
				if (isEmptyTag)
				{
					CssBox.CreateBox(value, parser);
				}
				else
				{
					parser = CssBox.CreateBox(value, parser);
				}
			}
			else
			{
				// With no tag name, parsing resumes right after the '<', so the rest is read as
				// text.
				endIndex = textPosition + 1;
			}
		}
		return endIndex;
	}

	/// <summary>
	/// Получить имя тега и доступные атрибуты
	/// </summary>
	/// <param name="s">Строка тега</param>
	/// <param name="start">Позиция старта тега</param>
	/// <param name="length">Длина</param>
	/// <param name="tagName">Имя тега</param>
	/// <param name="attributes">Атрибуты</param>
	/// <returns>Является ли тег закрывающим</returns>
	private static bool ParseHtmlTag(string s, int start, int length, out string tagName, out Dictionary<string, string> attributes)
	{
		start++;
		// Drops the leading '<' and the trailing '>' from the count, plus a '/' when one sits just
		// before '>'. The caller has already taken one off for that '/', so this check looks one
		// character further in.
		length -= ((s[start + length - 3] == '/') ? 3 : 2);
		bool isClosing = false;
		if (s[start] == '/')
		{
			start++;
			length--;
			isClosing = true;
		}
		int spaceIndex = start;
		while (spaceIndex < start + length && !char.IsWhiteSpace(s, spaceIndex))
		{
			spaceIndex++;
		}
		tagName = s.Substring(start, spaceIndex - start).ToLower();
		attributes = null;
		if (!isClosing && start + length > spaceIndex)
		{
			ExtractAttributes(s, spaceIndex, length - (spaceIndex - start), out attributes);
		}
		return isClosing;
	}

	/// <summary>
	/// Разобрать атрибуты свойств
	/// </summary>
	/// <param name="s">Html код</param>
	/// <param name="textPosition">Позиция</param>
	/// <param name="length">Длина</param>
	/// <param name="attributes">Атрибуты</param>
	private static void ExtractAttributes(string s, int textPosition, int length, out Dictionary<string, string> attributes)
	{
		attributes = null;
		int startIndex = textPosition;
		while (startIndex < textPosition + length)
		{
			while (startIndex < textPosition + length && char.IsWhiteSpace(s, startIndex))
			{
				startIndex++;
			}
			int endIndex = startIndex + 1;
			while (endIndex < textPosition + length && !char.IsWhiteSpace(s, endIndex) && s[endIndex] != '=')
			{
				endIndex++;
			}
			if (startIndex < textPosition + length)
			{
				string name = s.Substring(startIndex, endIndex - startIndex);
				string value = "";
				startIndex = endIndex + 1;
				while (startIndex < textPosition + length && (char.IsWhiteSpace(s, startIndex) || s[startIndex] == '='))
				{
					startIndex++;
				}
				bool quoted = false;
				// A value is read only where an '=' was skipped to reach it; a name alone keeps "".
				if (startIndex < textPosition + length && s.IndexOf('=', endIndex, startIndex - endIndex) >= 0)
				{
					char quote = s[startIndex];
					if (quote == '"' || quote == '\'')
					{
						quoted = true;
						startIndex++;
					}
					// An unquoted value takes at least one character, while a quoted value may be
					// empty.
					endIndex = startIndex + (quoted ? 0 : 1);
					while (endIndex < textPosition + length && (quoted ? (s[endIndex] != quote) : !char.IsWhiteSpace(s, endIndex)))
					{
						endIndex++;
					}
					value = s.Substring(startIndex, endIndex - startIndex);
					value = HtmlUtils.DecodeHtml(value);
				}
				if (name.Length != 0)
				{
					if (attributes == null)
					{
						// Names are compared without case, and a repeated name overwrites the
						// earlier value.
						attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
					}
					attributes[name.ToLower()] = value;
				}
				// Moves past the closing quote as well as the next character, or past a single
				// separator when the value is unquoted.
				startIndex = endIndex + (quoted ? 2 : 1);
			}
		}
	}
}
