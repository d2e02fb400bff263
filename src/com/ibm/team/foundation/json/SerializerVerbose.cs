/*
 * Supplies Serializer's pretty-print hooks: a space, a newline, and four spaces per indent level,
 * with the level tracked in indent. IndentPop below zero throws InvalidOperationException, so
 * pushes and pops must pair up.
 */
using System;
using System.IO;


namespace com.ibm.team.foundation.json
{
    public class SerializerVerbose : Serializer
    {
        private int indent;

        public SerializerVerbose(TextWriter writer) : base(writer)
        {
            indent = 0;
        }

        public override void Space()
        {
            WriteRawString(" ");
        }

        public override void NewLine()
        {
            WriteRawString("\n");
        }

        public override void Indent()
        {
            for (int i = 0; i < indent; i++)
            {
                WriteRawString("    ");
            }
        }

        public override void IndentPush()
        {
            indent++;
        }

        public override void IndentPop()
        {
            indent--;
            if (indent < 0)
            {
                throw new InvalidOperationException();
            }
        }
    }

}
