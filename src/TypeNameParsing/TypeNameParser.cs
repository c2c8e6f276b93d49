namespace TypeNameParsing
{
    /// <summary>
    /// Builds a node tree from markup text by scanning for '&lt;'. Text between tags becomes text
    /// nodes, and 'current' tracks the node that new children attach to.
    /// </summary>
    internal static class TypeNameParser
    {
        public static TypeNode ParseTypeName(string source)
        {
            TypeNode root = TypeNode.CreateBlock();
            TypeNode current = root;
            int endIndex = 0;
            int startIndex = 0;

            // startIndex becomes -1 once no further '<' is found or the scan position is no longer
            // valid, which ends the loop.
            while (startIndex >= 0)
            {
                int tagIndex = source.IndexOf('<', startIndex);

                if (tagIndex >= 0 && tagIndex < source.Length)
                {
                    AddTextNode(source, startIndex, tagIndex, ref current);

                    // A '<' or "<!" that ends the source is read as a tag with no '>'.
                    if (tagIndex + 1 < source.Length && source[tagIndex + 1] == '!')
                    {
                        if (tagIndex + 2 < source.Length && source[tagIndex + 2] == '-')
                        {
                            startIndex = source.IndexOf(Module.ED8H7J6D9F6D5F7X8V9("6H1D7F", "6B6C0B"), tagIndex + 2);
                            // A match can never sit at index 0 here, so > 0 means the terminator
                            // was found. If it is missing, scanning resumes two characters past
                            // the '<'.
                            endIndex = startIndex > 0 ? startIndex + 3 : tagIndex + 2;
                        }
                        else
                        {
                            startIndex = source.IndexOf(Module.ED8H7J6D9F6D5F7X8V9("06", "78"), tagIndex + 2);
                            endIndex = startIndex > 0 ? startIndex + 1 : tagIndex + 2;
                        }
                    }
                    else
                    {
                        // ParseTag may move 'current' to a new open element or back out of a
                        // closed one. It returns the index of '>', and the +1 resumes the scan
                        // after it.
                        endIndex = ParseTag(source, tagIndex, ref current) + 1;
                        // A tag with no closing '>' runs to the end of the source.
                        if (endIndex == 0)
                        {
                            endIndex = source.Length;
                        }

                        // The content of this element is searched up to its end marker, ignoring
                        // case, and kept as one text node, so any '<' inside is never parsed as a
                        // tag. If no end marker exists, endIndex becomes -1, which stops the loop
                        // and drops the trailing text.
                        if (current.HtmlTag != null && current.HtmlTag.Name.Equals(Module.ED8H7J6D9F6D5F7X8V9("46474E5826", "35354C2A24"), System.StringComparison.OrdinalIgnoreCase))
                        {
                            int styleStart = endIndex;
                            endIndex = source.IndexOf(Module.ED8H7J6D9F6D5F7X8V9("7F1936404H5H570F", "7A5EB81E9158EBF3"), endIndex, System.StringComparison.OrdinalIgnoreCase);

                            if (endIndex > -1)
                            {
                                AddTextNode(source, styleStart, endIndex, ref current);
                            }
                        }
                    }
                }

                startIndex = tagIndex > -1 && endIndex > 0 ? endIndex : -1;
            }

            // Any text after the last handled tag is attached to the root, not to 'current'.
            if (endIndex > -1 && endIndex < source.Length)
            {
                var endText = new TextSpan(source, endIndex, source.Length - endIndex);

                if (!endText.IsEmptyOrWhitespace())
                {
                    TypeNode.CreateBox(root, null, null).Text = endText;
                }
            }

            return root;
        }

        private static void AddTextNode(string source, int startIndex, int tagIndex, ref TypeNode node)
        {
            // An empty or inverted range produces no node.
            TextSpan text = tagIndex > startIndex
                ? new TextSpan(source, startIndex, tagIndex - startIndex)
                : null;

            if (text != null)
            {
                TypeNode.CreateBox(node, null, null).Text = text;
            }
        }

        private static int ParseTag(string source, int tagIndex, ref TypeNode node)
        {
            // This is -1 when no '>' follows; the caller then takes the tag to the end of the
            // source.
            int endIndex = source.IndexOf('>', tagIndex + 1);

            if (endIndex > 0)
            {
                string name;
                System.Collections.Generic.Dictionary<string, string> attributes;
                // For example, "<b>" at 0 with '>' at 2 gives 3. A self-closing "<br/>" drops one
                // character for the '/'.
                int length = endIndex - tagIndex + 1 - (source[endIndex - 1] == '/' ? 1 : 0);

                // A true result means this is a closing tag, so 'current' is replaced by what the
                // joiner returns.
                if (ParseTag(source, tagIndex, length, out name, out attributes))
                {
                    if (!TypeNameHelpers.IsSingleTag(name) && node.ParentBox != null)
                    {
                        node = TypeNameJoiner.FindParent(node.ParentBox, name, node);
                    }
                }
                else if (!string.IsNullOrEmpty(name))
                {
                    bool isSingle = TypeNameHelpers.IsSingleTag(name) || source[endIndex - 1] == '/';
                    var tag = new ParsedName(name, isSingle, attributes);

                    if (isSingle)
                    {
                        TypeNode.CreateBox(tag, node);
                    }
                    else
                    {
                        // Only non-single tags become 'current', so the text that follows nests
                        // inside them.
                        node = TypeNode.CreateBox(tag, node);
                    }
                }
                else
                {
                    // When the name is empty, the scan resumes two characters past the '<', after
                    // the caller adds 1.
                    endIndex = tagIndex + 1;
                }
            }

            return endIndex;
        }

        private static bool ParseTag(string source, int index, int length, out string name, out System.Collections.Generic.Dictionary<string, string> attributes)
        {
            index++;
            // This strips '<' and '>' and a trailing '/'. For "<b>", index 1 and length 3 become
            // length 1, covering "b".
            length -= source[index + length - 3] == '/' ? 3 : 2;

            bool isClosing = false;

            if (source[index] == '/')
            {
                index++;
                length--;
                isClosing = true;
            }

            int spaceIndex = index;

            while (spaceIndex < index + length && !char.IsWhiteSpace(source, spaceIndex))
            {
                spaceIndex++;
            }

            // Tag names are lower-cased, so matching them ignores case.
            name = source.Substring(index, spaceIndex - index).ToLower();

            attributes = null;

            if (!isClosing && index + length > spaceIndex)
            {
                ExtractAttributes(source, spaceIndex, length - (spaceIndex - index), out attributes);
            }

            return isClosing;
        }

        private static void ExtractAttributes(string source, int index, int length, out System.Collections.Generic.Dictionary<string, string> attributes)
        {
            attributes = null;

            int startIndex = index;

            while (startIndex < index + length)
            {
                while (startIndex < index + length && char.IsWhiteSpace(source, startIndex))
                {
                    startIndex++;
                }

                // A key is at least one character long and ends at whitespace or '='.
                int endIndex = startIndex + 1;

                while (endIndex < index + length && !char.IsWhiteSpace(source, endIndex) && source[endIndex] != '=')
                {
                    endIndex++;
                }

                if (startIndex < index + length)
                {
                    string key = source.Substring(startIndex, endIndex - startIndex);
                    string value = Module.ED8H7J6D9F6D5F7X8V9("", "");

                    startIndex = endIndex + 1;

                    // Whitespace and any number of '=' between a key and its value are skipped.
                    while (startIndex < index + length && (char.IsWhiteSpace(source, startIndex) || source[startIndex] == '='))
                    {
                        startIndex++;
                    }

                    bool quoted = false;

                    // A value is read only inside the tag and where an '=' was skipped to reach
                    // it; a key alone keeps the empty value.
                    if (startIndex < index + length && source.IndexOf('=', endIndex, startIndex - endIndex) >= 0)
                    {
                        char quote = source[startIndex];

                        if (quote == '"' || quote == '\'')
                        {
                            quoted = true;
                            startIndex++;
                        }

                        endIndex = startIndex + (quoted ? 0 : 1);

                        while (endIndex < index + length && (quoted ? source[endIndex] != quote : !char.IsWhiteSpace(source, endIndex)))
                        {
                            endIndex++;
                        }

                        value = source.Substring(startIndex, endIndex - startIndex);
                        value = TypeNameHelpers.DecodeHtml(value);
                    }

                    if (key.Length != 0)
                    {
                        // The dictionary stays null when the tag has no attributes.
                        if (attributes == null)
                        {
                            attributes = new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.InvariantCultureIgnoreCase);
                        }

                        // Keys are lower-cased, and a repeated key keeps the last value.
                        attributes[key.ToLower()] = value;
                    }

                    // For quoted values this also steps over the closing quote.
                    startIndex = endIndex + (quoted ? 2 : 1);
                }
            }
        }
    }
}
