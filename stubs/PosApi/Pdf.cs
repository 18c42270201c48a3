// Stands in for the business server's PDF generation (api/PdfGeneration): receipts, kitchen tickets, labels, order
// numbers, printer tests and shift reports written with PdfPig from the documents the store holds, one paper-wide page
// (PrinterTB.PaperWidth, inches) in Courier so the app can render them for its thermal printers.
using System.Globalization;
using System.Text.Json.Nodes;
using DBModel.Enums;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using static PosApi.Store;

namespace PosApi;

public class Pdf(decimal paperWidth)
{
    private const double Margin = 6;
    private readonly double width = (double)(paperWidth <= 0 ? 3.14m : paperWidth > 20 ? paperWidth / 25.4m : paperWidth) * 72;
    private readonly List<List<(string Text, double Size)>> pages = [[]];

    public int Columns(double size = 8) => (int)((width - 2 * Margin) / (size * 0.6));

    public Pdf Line(string? text, double size = 8)
    {
        foreach (var line in (text ?? "").Split('\n'))
            for (var rest = line; ; rest = rest[Columns(size)..])
            {
                pages[^1].Add((rest.Length > Columns(size) ? rest[..Columns(size)] : rest, size));
                if (rest.Length <= Columns(size)) break;
            }
        return this;
    }

    public Pdf Pair(string left, string right) => Line(left.Length + right.Length < Columns() ? left + right.PadLeft(Columns() - left.Length) : left + "\n" + right.PadLeft(Columns()));
    public Pdf Rule() => Line(new string('-', Columns()));
    public Pdf Page() { pages.Add([]); return this; }

    public byte[] Build(decimal pageHeight = 0)
    {
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Courier);
        foreach (var lines in pages)
        {
            var height = pageHeight > 0 ? (double)pageHeight * 72 : 2 * Margin + lines.Sum(l => l.Size * 1.25);
            var page = builder.AddPage(width, height);
            var y = height - Margin;
            foreach (var (text, size) in lines)
            {
                y -= size * 1.25;
                if (text.Length > 0) page.AddText(text, size, new PdfPoint(Margin, y + size * 0.25), font);
            }
        }
        return builder.Build();
    }

    public static decimal Dec(JsonNode? n) => decimal.TryParse(Text(n), NumberStyles.Any, CultureInfo.InvariantCulture, out var d) ? d : 0;
    public static string Money(decimal d) => d.ToString("C", CultureInfo.GetCultureInfo("en-US"));
    public static string Money(JsonNode? n) => Money(Dec(n));
    public static string Name<T>(JsonNode? n) where T : struct, Enum => Enum.TryParse<T>(Text(n), out var v) ? v.ToString() : Text(n) ?? "";

    /// <summary>The lines an order's items print: sold items (not deleted) with the modifiers chosen for them.</summary>
    public static IEnumerable<JsonObject> Items(JsonObject order) => Objects(order["Items"]).Where(i => !Same(i["Deleted"], true) && !Same(i["Status"], OrderItemStatus.Delete));

    public Pdf Item(JsonObject item, bool amounts)
    {
        var qty = Dec(item["Qty"]).ToString("0.##", CultureInfo.InvariantCulture);
        var name = $"{qty} x {Text(item["Product"]?["Name"])}" + (Same(item["Status"], OrderItemStatus.Refund) ? " (REFUND)" : "");
        if (amounts) Pair(name, Money(item["SubtotalAmt"])); else Line(name, 10);
        foreach (var group in Objects(item["Product"]?["ModifiersGroups"]))
            foreach (var m in Objects(group["ModifiersGroup"]?["CustomModifiers"]).Where(m => Same(m["Selected"], true)))
                Line($"   + {Text(m["Modifier"]?["Name"])}" + (Dec(m["Qty"]) > 1 ? $" x{Dec(m["Qty"]):0}" : ""));
        if (!string.IsNullOrWhiteSpace(Text(item["SpecialInstructions"]))) Line($"   * {Text(item["SpecialInstructions"])}");
        return this;
    }

    public Pdf Header(JsonObject order, JsonObject? business, JsonObject? location)
    {
        Line(Text(business?["Name"]), 10).Line(Text(location?["Name"]));
        if (location?["Address"] is JsonObject a) Line($"{Text(a["Address"])}, {Text(a["City"])} {Text(a["State"])} {Text(a["ZipCode"])}".Trim(' ', ','));
        Rule().Line($"Order #{Text(order["OrderNumber"])}", 12).Line(Name<OrderType>(order["OrderType"]) + "  " + Date(order["CreatedDate"])?.ToLocalTime().ToString("g", CultureInfo.InvariantCulture));
        var who = Text(order["IdentifierName"]) ?? Text(order["DeliveryPerson"]?["FirstName"]);
        if (!string.IsNullOrWhiteSpace(who)) Line($"{Text(order["LabelName"]) ?? "Customer"}: {who}");
        return Rule();
    }

    public static byte[] Receipt(JsonObject order, JsonObject? business, JsonObject? location, decimal paperWidth, bool totals)
    {
        var pdf = new Pdf(paperWidth).Header(order, business, location);
        foreach (var item in Items(order)) pdf.Item(item, totals);
        if (totals)
        {
            pdf.Rule();
            foreach (var (label, field) in new[] { ("Subtotal", "SubtotalAmt"), ("Discount", "DiscountAmt"), ("Taxes", "TaxesAmt"), ("Surcharge", "SurchargeAmt"), ("Delivery", "DeliveryAmt") })
                if (field == "SubtotalAmt" || Dec(order[field]) != 0) pdf.Pair(label, Money(order[field]));
            pdf.Pair("TOTAL", Money(order["TotalAmt"]));
            foreach (var p in Objects(order["LPayments"]))
                pdf.Pair($"  {Name<PaymentMethodType>(p["PaymentMethodType"])}", Money(p["Amount"]));
            if (Dec(order["AmountDue"]) > 0) pdf.Pair("Amount due", Money(order["AmountDue"]));
        }
        if (!string.IsNullOrWhiteSpace(Text(order["OrderNote"]))) pdf.Line("Note: " + Text(order["OrderNote"]));
        return pdf.Rule().Line(Name<OrderStatus>(order["Status"])).Line("Thank you!").Build();
    }
}
