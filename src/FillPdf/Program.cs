/*
 * Fills a PDF form with fixed sample values using iTextSharp, or prints the form's field names
 * when the first argument is "--list". Main picks the mode and file paths from the command line.
 * FillForm opens a stamper over the input, writes each field through SetFiled, draws a QR code
 * through SetFiledBarcode, then closes the stamper to write the output. FillForm must reset the
 * shared movedFields set before any SetFiled call so that each field's box is shifted by the
 * optional margins at most once.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.IO;

namespace FillPdf
{
    class Program
    {
        /// <summary>
        /// Names of fields whose widget rectangle has already been shifted. 2BTH, 2BNAM and 2BNG
        /// are set more than once, and without this set their boxes would move by the margins again
        /// on every call.
        /// </summary>
        static HashSet<string> movedFields;

        static void Main(string[] args)
        {

            // list is 1 only when "--list" comes first, so it doubles as the index of the input
            // path: "--list a.pdf" reads args[1], while "a.pdf out.pdf" reads args[0]. With no
            // arguments the default path is used.
            int list = args.Length > 0 && args[0] == "--list" ? 1 : 0;
            string input = args.Length > list ? args[list] : @"c:\Temp\PDF\phoi_no_text.pdf";
            if (list == 1)
            {
                ListFieldNames(input);
                return;
            }
            string output = args.Length > 1 ? args[1] : @"c:\Temp\PDF\ketqua.pdf";
            // The third and fourth arguments become the left and top margins. int.Parse runs
            // outside any try block, so non-numeric text throws here. For example, "in.pdf out.pdf
            // 10 -5" shifts everything 10 points right and 5 points down, because PDF y values
            // grow upward.
            FillForm(input, output, args.Length > 2 ? int.Parse(args[2]) : 0, args.Length > 3 ? int.Parse(args[3]) : 0);
        }

        /// <summary>
        /// Prints the key of each AcroForm field, one per line.
        /// </summary>
        static void ListFieldNames(string input)
        {
            PdfReader pdfReader = new PdfReader(input);

            foreach (KeyValuePair<string, AcroFields.Item> de in pdfReader.AcroFields.Fields)
            {
                Console.WriteLine(de.Key);
            }
        }

        static void FillForm(string b_input, string b_output, int marginleft = 0, int margintop = 0)
        {
            PdfReader pdfReader = new PdfReader(b_input);
            // FileMode.Create overwrites any existing output file.
            PdfStamper pdfStamper = new PdfStamper(pdfReader, new FileStream(b_output, FileMode.Create));
            movedFields = new HashSet<string>();

            AcroFields pdfFormFields = pdfStamper.AcroFields;

            SetFiled(pdfFormFields, "2BSO_GCN", "Nguyễn Văn An",marginleft, margintop);
            SetFiled(pdfFormFields, "2BCHU_XE", "15 Phố Mẫu", marginleft, margintop);
            SetFiled(pdfFormFields, "2BDCHI", "0900000000", marginleft, margintop);
            SetFiled(pdfFormFields, "2BPHONE", "0900000000", marginleft, margintop);
            SetFiled(pdfFormFields, "2BBIEN_XE", "0900000000", marginleft, margintop);

            SetFiled(pdfFormFields, "2BSO_KHUNG", "0900000000", marginleft, margintop);

            SetFiled(pdfFormFields, "2BSO_MAY", "100000", marginleft, margintop);

            SetFiled(pdfFormFields, "2B5CC", "X", marginleft, margintop);

            SetFiled(pdfFormFields, "2BK5CC", "X", marginleft, margintop);

            SetFiled(pdfFormFields, "2BPHI_BB_KVAT", "X", marginleft, margintop);

            SetFiled(pdfFormFields, "2BPHI_BB_VAT", "X", marginleft, margintop);

            SetFiled(pdfFormFields, "ngaynop", "X", marginleft, margintop);

            SetFiled(pdfFormFields, "2BTH", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BNAM", "X", marginleft, margintop);

            SetFiled(pdfFormFields, "2B1", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2B2", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BNG", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BTH", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BNAM", "X", marginleft, margintop);

            SetFiled(pdfFormFields, "2BTEN_DVI", "CONG TY VI DU", marginleft, margintop);
            SetFiled(pdfFormFields, "2BH", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BNG", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BNG", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BNAM", "X", marginleft, margintop);

            SetFiled(pdfFormFields, "2BH_K", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BNG_K", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BTH_K", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BNAM_K", "X", marginleft, margintop);

            SetFiled(pdfFormFields, "2BTN", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BTT", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BPHI_TN", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BTL", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BSO_CN", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BPHI_TL", "X", marginleft, margintop);

            SetFiled(pdfFormFields, "2BH#1", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BNG#2", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BTH#0", "X", marginleft, margintop);
            SetFiled(pdfFormFields, "2BNAM#1", "X", marginleft, margintop);

            SetFiled(pdfFormFields, "2BPHI_TONG", "X", marginleft, margintop);


            // The QR code encodes the given text at a 60 by 60 size. Its lower-left corner goes at
            // (600 + marginleft, 200 + margintop) on page 1.
            SetFiledBarcode(pdfStamper, "15 Pho Mau", 60, 60, 600, 200, marginleft, margintop);

            // With flattening off, the fields stay as form fields, kept read-only by their flags.
            pdfStamper.FormFlattening = false;
            pdfStamper.Close();
        }

        /// <summary>
        /// Sets one field's value in an embedded Times font with Identity-H encoding, so Vietnamese
        /// text can render. It then marks the field read-only and shifts the rectangle of its first
        /// widget. Any exception, such as from a missing font file or field name, is swallowed,
        /// which leaves the remaining steps for that field undone.
        /// </summary>
        private static void SetFiled(AcroFields pdfFormFields, string field, string val, int marginleft = 0, int margintop = 0)
        {
            try
            {

                string fontFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "times.ttf");
                BaseFont bf = BaseFont.CreateFont(fontFile, BaseFont.IDENTITY_H, BaseFont.EMBEDDED);

                pdfFormFields.SetFieldProperty(field, "textfont", bf, null);

                pdfFormFields.SetField(field, val); //write the value you want

                pdfFormFields.SetFieldProperty(field, "setfflags", 1, null); //the value ‘1’ makes the field read only after modifying

                AcroFields.Item item = pdfFormFields.GetFieldItem(field);
                PdfDictionary widget = item.GetWidget(0);

                PdfArray box = widget.GetAsArray(PdfName.Rect);
                // Add returns false for a name already seen. The value and flags are still applied
                // on every call, and only the move is skipped.
                if (!movedFields.Add(field)) return; //a field set again is already shifted

                // Rect holds [llx, lly, urx, ury], so adding the same offset to both x values and
                // both y values moves the box without resizing it. IntValue truncates, so a
                // coordinate of 100.7 with a margin of 5 becomes 105.
                box[0] = new PdfNumber((box.GetAsNumber(0)).IntValue + marginleft);
                box[2] = new PdfNumber((box.GetAsNumber(2)).IntValue + marginleft);
                box[1] = new PdfNumber((box.GetAsNumber(1)).IntValue + margintop);
                box[3] = new PdfNumber((box.GetAsNumber(3)).IntValue + margintop);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Draws a QR code over the existing content of page 1. Any failure is swallowed, leaving
        /// the page without the code.
        /// </summary>
        private static void SetFiledBarcode(PdfStamper pdfStamper, string val, int width, int hight, int left, int top, int marginleft = 0, int margintop = 0)
        {
            try
            {
                PdfContentByte canvas = pdfStamper.GetOverContent(1);
                BarcodeQRCode barcodeQrcode = new BarcodeQRCode(val, width, hight, null);
                Image codeQrImage = barcodeQrcode.GetImage();
                // 100 percent keeps the image at the size produced by the barcode.
                codeQrImage.ScalePercent(100f);
                codeQrImage.SetAbsolutePosition(left + marginleft, top + margintop);
                canvas.AddImage(codeQrImage);
            }
            catch
            {
            }
        }
    }
}
