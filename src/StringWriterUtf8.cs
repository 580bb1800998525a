/*
 * StringWriter that reports UTF-8, so XML written to it declares utf-8 instead of utf-16.
 */
using System.IO;
using System.Text;

public class StringWriterUtf8 : StringWriter
{
    public override Encoding Encoding
    {
        get { return Encoding.UTF8; }
    }
}
