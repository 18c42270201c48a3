/*
 * Wraps the server's PdfGeneration endpoints for a client. Each print method serializes its
 * request model as JSON and sends it through the shared HttpClient. On success it saves the
 * returned bytes as a randomly named .pdf in a per-user TempPrint_Orders folder and returns that
 * path, or returns the raw response stream, or returns a string taken from the JSON envelope.
 * Every method that writes a file, and the stream variant, first empties that folder, so a
 * returned path stays valid only until the next such call. Once a response arrives, LastError is
 * reset and then filled by RecordFailure on a non-success status.
 */
using ShareServices;
using DBModel;
using DBModel.DTO;
using DBModel.Models;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace ShareServices.ClientServices
{
    public class PdfGenerationService : IPdfGenerationService
    {
        /// <summary>
        /// Last failed response's status, reason and body snippet.
        /// </summary>
        public string LastError { get; private set; }

        /// <summary>
        /// Builds LastError as "endpoint: HTTP code reason. body", so a caller that only got null
        /// back can still show why the call failed.
        /// </summary>
        private async Task RecordFailure(string endpoint, HttpResponseMessage response)
        {
            var body = string.Empty;
            // A failed body read is ignored, so the message is still built, just without the body
            // text.
            try { body = await response.Content.ReadAsStringAsync(); } catch { }
            // Caps the body at 300 characters: a 450-character HTML error page becomes its first
            // 300 characters followed by "…".
            if (body.Length > 300) body = body.Substring(0, 300) + "…";
            // With an empty body the string ends in ". ", and Trim drops that trailing space.
            LastError = $"{endpoint}: HTTP {(int)response.StatusCode} {response.ReasonPhrase}. {body}".Trim();
        }
        /// <summary>
        /// Starts empty and is replaced only when PrintKitchenProducts gets a success status, so a
        /// failed kitchen print leaves the previous list in place.
        /// </summary>
        public List<Guid> LastKitchenClaimedItems { get; private set; } = new List<Guid>();

        private readonly HttpClient httpClient;
        private readonly JsonSerializerOptions _options;
        /// <summary>
        /// Folder under the user's local application data that holds every PDF this service writes;
        /// CleanFile empties it.
        /// </summary>
        private string directoryPrintPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TempPrint_Orders");
        public PdfGenerationService(HttpClient httpClient)
        {
            this.httpClient = httpClient;
            _options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            // Creation errors are swallowed here. If the folder is missing, File.Create in the
            // print methods throws later, and CleanFile skips its loop because the folder does not
            // exist.
            try
            {
                var dir = new DirectoryInfo(directoryPrintPath);
                if (!dir.Exists) dir.Create();
            }
            catch (Exception ex)
            {

            }
        }

        public async Task<string> PrintOrderReceiptTestAsync(PrinterTB printer)
        {
            var httpClient = this.httpClient;
            // Deletes every PDF left by earlier calls before asking for a new one, so the folder
            // holds at most the latest downloads.
            CleanFile();
            // Send the request
            var json = JsonSerializer.Serialize(printer);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            HttpResponseMessage authResult = await httpClient.PostAsync($"api/PdfGeneration/PrintOrderReceiptTestAsync", content);
            // LastError is cleared only after a response arrives. If PostAsync throws, the
            // exception reaches the caller and LastError keeps its earlier value.
            LastError = null; if (!authResult.IsSuccessStatusCode) await RecordFailure("PrintOrderReceiptTestAsync", authResult);
            if (authResult.IsSuccessStatusCode)
            {
                // A new GUID per file keeps names from colliding with any file CleanFile could not
                // delete.
                var filePath = Path.Combine(directoryPrintPath, $"{Guid.NewGuid()}.pdf");
                using (var stream = await authResult.Content.ReadAsStreamAsync())
                using (var fileStream = File.Create(filePath))
                {
                    await stream.CopyToAsync(fileStream);
                    // Returning inside both using blocks disposes the file stream before the
                    // caller gets the path, so the PDF is fully flushed and closed.
                    return filePath;
                }
            }
            // Null tells the caller the request failed; the reason is in LastError.
            return (string)null;
        }
        public async Task<string> PrintOrderReceiptAsync(Guid id, PrinterTB printer)
        {
            var httpClient = this.httpClient;
            CleanFile();
            // Send the request
            var json = JsonSerializer.Serialize(printer);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            // The order id goes in the route and the printer settings go in the JSON body.
            HttpResponseMessage authResult = await httpClient.PostAsync($"api/PdfGeneration/PrintOrderReceiptAsync/{id}", content);
            LastError = null; if (!authResult.IsSuccessStatusCode) await RecordFailure("PrintOrderReceiptAsync", authResult);
            if (authResult.IsSuccessStatusCode)
            {
                var filePath = Path.Combine(directoryPrintPath, $"{Guid.NewGuid()}.pdf");
                using (var stream = await authResult.Content.ReadAsStreamAsync())
                using (var fileStream = File.Create(filePath))
                {
                    await stream.CopyToAsync(fileStream);
                    return filePath;
                }
            }
            return (string)null;
        }
        /// <summary>
        /// Same receipt but without the totals block.
        /// </summary>
        public async Task<string> PrintOrderReceiptNoTotalsAsync(Guid id, PrinterTB printer)
        {
            var httpClient = this.httpClient;
            CleanFile();
            var json = JsonSerializer.Serialize(printer);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            HttpResponseMessage authResult = await httpClient.PostAsync($"api/PdfGeneration/PrintOrderReceiptNoTotalsAsync/{id}", content);
            LastError = null; if (!authResult.IsSuccessStatusCode) await RecordFailure("PrintOrderReceiptNoTotalsAsync", authResult);
            if (authResult.IsSuccessStatusCode)
            {
                var filePath = Path.Combine(directoryPrintPath, $"{Guid.NewGuid()}.pdf");
                using (var stream = await authResult.Content.ReadAsStreamAsync())
                using (var fileStream = File.Create(filePath))
                {
                    await stream.CopyToAsync(fileStream);
                    return filePath;
                }
            }
            return (string)null;
        }

        /// <summary>
        /// GET overload that writes no file and returns the response content stream itself. The
        /// caller owns that stream and must dispose it. It still empties the print folder first.
        /// </summary>
        public async Task<Stream> PrintOrderReceiptAsync(Guid id)
        {
            var httpClient = this.httpClient;
            CleanFile();
            HttpResponseMessage authResult = await httpClient.GetAsync($"api/PdfGeneration/PrintOrderReceiptAsync/{id}");
            // The "(stream)" label lets LastError distinguish this overload from the POST overload
            // with the same endpoint name.
            LastError = null; if (!authResult.IsSuccessStatusCode) await RecordFailure("PrintOrderReceiptAsync(stream)", authResult);
            if (authResult.IsSuccessStatusCode)
            {
                var stream = await authResult.Content.ReadAsStreamAsync();
                return stream;
            }
            return (Stream)null;
        }
        public async Task<string> PrintSelectedLabelsReceipt(Guid id, PrinterTB printer)
        {
            var httpClient = this.httpClient;
            CleanFile();
            // Send the request
            var json = JsonSerializer.Serialize(printer);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            HttpResponseMessage authResult = await httpClient.PostAsync($"api/PdfGeneration/PrintSelectedLabelsReceipt/{id}", content);
            LastError = null; if (!authResult.IsSuccessStatusCode) await RecordFailure("PrintSelectedLabelsReceipt", authResult);
            if (authResult.IsSuccessStatusCode)
            {
                var filePath = Path.Combine(directoryPrintPath, $"{Guid.NewGuid()}.pdf");
                using (var stream = await authResult.Content.ReadAsStreamAsync())
                using (var fileStream = File.Create(filePath))
                {
                    await stream.CopyToAsync(fileStream);
                    return filePath;
                }
            }
            return (string)null;
        }
        public async Task<string> PrintKitchenProducts(Guid id, PrinterTB printer)
        {
            var httpClient = this.httpClient;
            CleanFile();
            var json = JsonSerializer.Serialize(printer);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            HttpResponseMessage authResult = await httpClient.PostAsync($"api/PdfGeneration/PrintKitchenProducts/{id}", content);
            LastError = null; if (!authResult.IsSuccessStatusCode) await RecordFailure("PrintKitchenProducts", authResult);
            if (authResult.IsSuccessStatusCode)
            {
                // The claimed item ids come from a response header, not from the body, so they are
                // read before the body is copied into the file.
                LastKitchenClaimedItems = ReadClaimedItems(authResult);
                var filePath = Path.Combine(directoryPrintPath, $"{Guid.NewGuid()}.pdf");
                using (var stream = await authResult.Content.ReadAsStreamAsync())
                using (var fileStream = File.Create(filePath))
                {
                    await stream.CopyToAsync(fileStream);
                    return filePath;
                }
            }
            return (string)null;
        }

        /// <summary>
        /// Collects the GUIDs listed in the X-Kitchen-Claimed-Items response header. A missing
        /// header gives an empty list.
        /// </summary>
        private static List<Guid> ReadClaimedItems(HttpResponseMessage response)
        {
            var result = new List<Guid>();
            try
            {
                if (response.Headers.TryGetValues("X-Kitchen-Claimed-Items", out var vals))
                {
                    // Joining all header values with commas before splitting handles both repeated
                    // headers and one comma-separated value. For example, values "a, b" and "c"
                    // become "a, b,c", then the entries "a", " b" and "c".
                    foreach (var part in string.Join(",", vals).Split(',', StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Entries are trimmed, and any that do not parse as a GUID are skipped
                        // rather than failing the whole list.
                        if (Guid.TryParse(part.Trim(), out var id)) result.Add(id);
                    }
                }
            }
            catch { }
            // If reading the headers throws, the GUIDs parsed so far are still returned.
            return result;
        }
        public async Task<string> PrintOrderNumber(Guid id, PrinterTB printer)
        {
            var httpClient = this.httpClient;
            CleanFile();
            // Send the request
            var json = JsonSerializer.Serialize(printer);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            HttpResponseMessage authResult = await httpClient.PostAsync($"api/PdfGeneration/PrintOrderNumber/{id}", content);
            LastError = null; if (!authResult.IsSuccessStatusCode) await RecordFailure("PrintOrderNumber", authResult);
            if (authResult.IsSuccessStatusCode)
            {
                var filePath = Path.Combine(directoryPrintPath, $"{Guid.NewGuid()}.pdf");
                using (var stream = await authResult.Content.ReadAsStreamAsync())
                using (var fileStream = File.Create(filePath))
                {
                    await stream.CopyToAsync(fileStream);
                    return filePath;
                }
            }
            return (string)null;
        }
        /// <summary>
        /// Does not clean the folder and writes no file. It returns the Data string from the
        /// server's ApiResponseDTO envelope, or null on a non-success status.
        /// </summary>
        public async Task<string> CreatePrintRptCloseShiftAsync(RptDailySalesRequest model)
        {
            HttpClient httpClient = this.httpClient;
            var json = JsonSerializer.Serialize(model);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            HttpResponseMessage authResult = await httpClient.PostAsync($"api/PdfGeneration/CreatePrintRptCloseShiftAsync", content);
            LastError = null; if (!authResult.IsSuccessStatusCode) await RecordFailure("CreatePrintRptCloseShiftAsync", authResult);
            if (authResult.IsSuccessStatusCode)
            {
                var str = await authResult.Content.ReadAsStringAsync();
                // Uses the case-insensitive options so that camelCase JSON from the server still
                // binds to the DTO's properties.
                return JsonSerializer.Deserialize<ApiResponseDTO<string>>(str, _options).Data;
            }
            return (string)null;
        }

        public async Task<string> PrintRptCloseShiftAsync(RptEmployeeShiftRequest model)
        {
            var httpClient = this.httpClient;
            CleanFile();
            var json = JsonSerializer.Serialize(model);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            HttpResponseMessage authResult = await httpClient.PostAsync($"api/PdfGeneration/PrintRptCloseShiftAsync", content);
            LastError = null; if (!authResult.IsSuccessStatusCode) await RecordFailure("PrintRptCloseShiftAsync", authResult);
            if (authResult.IsSuccessStatusCode)
            {
                var filePath = Path.Combine(directoryPrintPath, $"{Guid.NewGuid()}.pdf");
                using (var stream = await authResult.Content.ReadAsStreamAsync())
                using (var fileStream = File.Create(filePath))
                {
                    await stream.CopyToAsync(fileStream);
                    return filePath;
                }
            }
            return (string)null;
        }
        public async Task<string> PrintRptOpenShiftAsync(RptEmployeeShiftRequest model)
        {
            var httpClient = this.httpClient;
            CleanFile();
            var json = JsonSerializer.Serialize(model);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            HttpResponseMessage authResult = await httpClient.PostAsync($"api/PdfGeneration/PrintRptOpenShiftAsync", content);
            LastError = null; if (!authResult.IsSuccessStatusCode) await RecordFailure("PrintRptOpenShiftAsync", authResult);
            if (authResult.IsSuccessStatusCode)
            {
                var filePath = Path.Combine(directoryPrintPath, $"{Guid.NewGuid()}.pdf");
                using (var stream = await authResult.Content.ReadAsStreamAsync())
                using (var fileStream = File.Create(filePath))
                {
                    await stream.CopyToAsync(fileStream);
                    return filePath;
                }
            }
            return (string)null;
        }
        //------print customer--
        public async Task<string> CreatePrintCustomersAsync(GenericModel<CustomerDTO> model)
        {
            // Like CreatePrintRptCloseShiftAsync, it posts the customer search model and returns
            // only the envelope's Data string, with no local file.
            HttpClient httpClient = this.httpClient;
            var json = JsonSerializer.Serialize(model);
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            HttpResponseMessage authResult = await httpClient.PostAsync($"api/PdfGeneration/CreatePrintCustomersAsync", content);
            LastError = null; if (!authResult.IsSuccessStatusCode) await RecordFailure("CreatePrintCustomersAsync", authResult);
            if (authResult.IsSuccessStatusCode)
            {
                var str = await authResult.Content.ReadAsStringAsync();
                return JsonSerializer.Deserialize<ApiResponseDTO<string>>(str, _options).Data;
            }
            return (string)null;
        }

        //-------print report--

        public async Task<string> DownloadRptAsync(string id)
        {
            var httpClient = this.httpClient;
            CleanFile();
            // The id is appended to the route exactly as given, and the downloaded report is saved
            // like the print methods.
            HttpResponseMessage authResult = await httpClient.GetAsync($"api/PdfGeneration/DownloadRptAsync/" + id);
            LastError = null; if (!authResult.IsSuccessStatusCode) await RecordFailure("DownloadRptAsync", authResult);
            if (authResult.IsSuccessStatusCode)
            {
                var filePath = Path.Combine(directoryPrintPath, $"{Guid.NewGuid()}.pdf");
                using (var stream = await authResult.Content.ReadAsStreamAsync())
                using (var fileStream = File.Create(filePath))
                {
                    await stream.CopyToAsync(fileStream);
                    return filePath;
                }
            }
            return (string)null;
        }

        /// <summary>
        /// Deletes every file directly inside the print folder but leaves subfolders alone. The
        /// first delete that throws, for example on a PDF still open in a viewer, ends the loop
        /// silently and leaves the remaining files in place.
        /// </summary>
        private void CleanFile()
        {
            try
            {
                var di = new DirectoryInfo(directoryPrintPath);
                if (di.Exists)
                {
                    foreach (var fi in di.GetFiles())
                    {
                        fi.Delete();
                    }
                }
            }
            catch (Exception ex) { }
        }
    }
}
