// Stand-in for the community JsonFormatter helper: indents JSON text without changing its tokens.
using System.Text;

public static class JsonFormatter
{
    const string Indent = "    ";

    public static string PrettyPrint(string input)
    {
        StringBuilder output = new StringBuilder();
        int depth = 0;
        bool inString = false;
        for (int i = 0; i < input.Length; i++)
        {
            char ch = input[i];
            if (inString)
            {
                output.Append(ch);
                if (ch == '\\' && i + 1 < input.Length) output.Append(input[++i]);
                else if (ch == '"') inString = false;
                continue;
            }
            switch (ch)
            {
                case '"':
                    inString = true;
                    output.Append(ch);
                    break;
                case '{':
                case '[':
                    output.Append(ch);
                    // An empty object or array stays on one line.
                    if (i + 1 < input.Length && (input[i + 1] == '}' || input[i + 1] == ']'))
                    {
                        output.Append(input[++i]);
                        break;
                    }
                    depth++;
                    NewLine(output, depth);
                    break;
                case '}':
                case ']':
                    depth--;
                    NewLine(output, depth);
                    output.Append(ch);
                    break;
                case ',':
                    output.Append(ch);
                    NewLine(output, depth);
                    break;
                case ':':
                    output.Append(": ");
                    break;
                default:
                    if (!char.IsWhiteSpace(ch)) output.Append(ch);
                    break;
            }
        }
        return output.ToString();
    }

    static void NewLine(StringBuilder output, int depth)
    {
        output.Append('\n');
        for (int i = 0; i < depth; i++) output.Append(Indent);
    }
}
