/*
 * Parses a streamed multipart request laid out as a named JSON form field followed by one file
 * section, without buffering the whole form. GetFileStreamData checks the content type and reads
 * the boundary, then parses the first section as JSON. It returns the second section's stream
 * together with that JSON. The content-disposition helpers tell field sections from file sections,
 * and GetEncoding picks the charset for the JSON text. Any other layout raises
 * InvalidDataException with a numbered message.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace VALVINEX.Utils
{
    public static class MultipartRequestHelper
    {
        /// <summary>
        /// Shared default options used when the caller passes none; only the boundary length limit
        /// is read from them.
        /// </summary>
        private static readonly FormOptions _defaultFormOptions = new FormOptions();
        public static string GetBoundary(MediaTypeHeaderValue contentType, int lengthLimit)
        {
            // RemoveQuotes strips surrounding quotes, so boundary="abc" gives abc.
            var boundary = HeaderUtilities.RemoveQuotes(contentType.Boundary).Value;

            if (string.IsNullOrWhiteSpace(boundary))
                throw new InvalidDataException("Missing content-type boundary.");

            // With a limit of 10, a 12-character boundary is rejected.
            if (boundary.Length > lengthLimit)
                throw new InvalidDataException($"Multipart boundary length limit {lengthLimit} exceeded.");
            return boundary;
        }

        public static bool IsMultipartContentType(string contentType)
        {
            // Matches "multipart/" anywhere in the string, ignoring case, so "Multipart/form-data;
            // boundary=x" passes, while null or empty fails.
            return !string.IsNullOrEmpty(contentType) && contentType.IndexOf("multipart/", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static bool HasFormDataContentDisposition(ContentDispositionHeaderValue contentDisposition)
        {
            // A plain field: the disposition type is exactly "form-data" (ordinal, case-sensitive)
            // and neither filename nor filename* is set.
            return contentDisposition != null && contentDisposition.DispositionType.Equals("form-data") && string.IsNullOrEmpty(contentDisposition.FileName.Value) && string.IsNullOrEmpty(contentDisposition.FileNameStar.Value);
        }

        public static bool HasFileContentDisposition(ContentDispositionHeaderValue contentDisposition)
        {
            // A file: the same disposition type with filename or filename* set, so for a form-data
            // section exactly one of the two checks holds.
            return contentDisposition != null && contentDisposition.DispositionType.Equals("form-data") && (!string.IsNullOrEmpty(contentDisposition.FileName.Value) || !string.IsNullOrEmpty(contentDisposition.FileNameStar.Value));
        }

        /// <summary>
        /// Sections must come in order, the JSON field named jsonName first and then the file; any
        /// later sections are left unread.
        /// </summary>
        public static async Task<FileStreamData> GetFileStreamData(HttpRequest request, string jsonName, CancellationToken cancellationToken, FormOptions formOptions = null)
        {
            if (!IsMultipartContentType(request.ContentType))
                throw new InvalidOperationException("Invalid request");

            if(formOptions == null)
                formOptions = _defaultFormOptions;

            var boundary = MultipartRequestHelper.GetBoundary(MediaTypeHeaderValue.Parse(request.ContentType),formOptions.MultipartBoundaryLengthLimit);
            // The reader pulls sections straight from the request body, so each section can be
            // read only once, in order.
            var reader = new MultipartReader(boundary, request.Body);

            // Get first section (Json content)
            var section = await reader.ReadNextSectionAsync(cancellationToken);

            //Verify if content disposition is form data
            if (section == null || !ContentDispositionHeaderValue.TryParse(section.ContentDisposition, out ContentDispositionHeaderValue contentDisposition))
            {
                throw new InvalidDataException("Bad request. Error 1");
            }

            if (!HasFormDataContentDisposition(contentDisposition))
            {
                throw new InvalidDataException("Bad request. Error 2");
            }

            //Verify if json content has the right name
            var sectionName = HeaderUtilities.RemoveQuotes(contentDisposition.Name).Value;
            // The name check is exact and case-sensitive.
            if (sectionName != jsonName)
            {
                throw new InvalidDataException("Bad request. Error 3");
            }

            //Get encoding for converting to byte
            var encoding = GetEncoding(section);
            if (encoding == null)
            {
                throw new InvalidDataException("Invalid request - Error 4");
            }

            JToken json;
            // leaveOpen keeps the section stream open, and a byte order mark, if present,
            // overrides the chosen encoding.
            using (var streamReader = new StreamReader(section.Body, encoding, detectEncodingFromByteOrderMarks: true, bufferSize: 1024, leaveOpen: true))
            {
                string value = await streamReader.ReadToEndAsync();
                // The literal "undefined" (or no text) gives no JSON content.
                if (String.Equals(value, "undefined", StringComparison.OrdinalIgnoreCase)) value = string.Empty;
                // Text that is not valid JSON makes JToken.Parse throw, while empty text gives a
                // null JsonContent.
                json = value.Length == 0 ? null : JToken.Parse(value);
            }

            //Get file
            section = await reader.ReadNextSectionAsync(cancellationToken);

            //Verify if content disposition is file
            if (section == null || !ContentDispositionHeaderValue.TryParse(section.ContentDisposition, out contentDisposition))
            {
                throw new InvalidDataException("Bad request. Error 5");
            }

            if (!HasFileContentDisposition(contentDisposition))
            {
                throw new InvalidDataException("Bad request. Error 6");
            }

            // FileContent is the live section stream, not a copy, so it has to be read while the
            // request is still being processed.
            var file = new FileStreamData()
            {
                FileName = contentDisposition.FileName.Value,
                ContentType = section.ContentType,
                FileContent = section.Body,
                JsonContent = json,
            };

            return file;
        }

        private static Encoding GetEncoding(MultipartSection section)
        {
            // A missing or unparseable Content-Type, or one without a charset, falls back to
            // UTF-8; "application/json; charset=utf-16" gives UTF-16.
            var hasMediaTypeHeader = MediaTypeHeaderValue.TryParse(section.ContentType, out var mediaType);
            // UTF-7 is insecure and should not be honored. UTF-8 will succeed in 
            // most cases.
            if (!hasMediaTypeHeader || mediaType?.Encoding == null || Encoding.UTF7.Equals(mediaType.Encoding))
            {
                return Encoding.UTF8;
            }
            return mediaType.Encoding;
        }

    }

}
