using iTextSharp.text.pdf;
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace FillPdf.Tests
{
    public class ProgramTests
    {
        private const string Form = "phoi_no_text.pdf";

        private static void Run(params string[] args)
        {
            Assembly.Load("FillPdf").EntryPoint.Invoke(null, new object[] { args });
        }

        private static PdfArray Rect(string pdf, string field)
        {
            return new PdfReader(pdf).AcroFields.GetFieldItem(field).GetWidget(0).GetAsArray(PdfName.Rect);
        }

        [Fact]
        public void FillsFieldsReadOnlyAndStampsQrCode()
        {
            string output = Path.GetTempFileName();
            Run(Form, output);

            PdfReader reader = new PdfReader(output);
            Assert.Equal("Nguyễn Văn An", reader.AcroFields.GetField("2BSO_GCN"));
            Assert.Equal("X", reader.AcroFields.GetField("2BH#1"));
            PdfNumber flags = reader.AcroFields.GetFieldItem("2BSO_GCN").GetMerged(0).GetAsNumber(PdfName.Ff);
            Assert.Equal(1, flags.IntValue & 1);
            PdfDictionary xobjects = reader.GetPageN(1).GetAsDict(PdfName.Resources).GetAsDict(PdfName.Xobject);
            Assert.Contains(xobjects.Keys, key => PdfName.Image.Equals(((PdfDictionary)xobjects.GetDirectObject((PdfName)key)).Get(PdfName.Subtype)));
        }

        [Fact]
        public void MarginsMoveFields()
        {
            string output = Path.GetTempFileName();
            Run(Form, output, "10", "20");

            foreach (string field in new[] { "2BSO_GCN", "2BNG" })
            {
                PdfArray before = Rect(Form, field);
                PdfArray after = Rect(output, field);
                for (int i = 0; i < 4; i++)
                {
                    Assert.Equal(before.GetAsNumber(i).FloatValue + (i % 2 == 0 ? 10 : 20), after.GetAsNumber(i).FloatValue);
                }
            }
        }

        [Fact]
        public void ListsFieldNames()
        {
            StringWriter console = new StringWriter();
            Console.SetOut(console);
            Run("--list", Form);

            string[] names = console.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            Assert.Contains("2BSO_GCN", names);
            Assert.Contains("2BNAM#1", names);
        }
    }
}
