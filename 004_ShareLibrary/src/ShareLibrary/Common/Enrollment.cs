using System.Net;
using System.Text;

namespace ShareLibrary;

/// <summary>
/// Utilidades del flujo de alta/enrolamiento frente al servidor maestro (directorio).
///
/// Los codigos de negocio y de activacion usan el charset seguro <see cref="CodeAlphabet"/>
/// (Crockford base32 en mayusculas, sin I/L/O/U) y tienen <see cref="BusinessCodeLength"/> y
/// <see cref="ActivationCodeLength"/> caracteres. Antes de compararlos se normalizan con
/// <see cref="NormalizeCode"/>.
/// </summary>
public static class Enrollment
{
    /// <summary>URL del API del servidor maestro (directorio).</summary>
    public const string DirectoryUrl = "https://license.example/";

    /// <summary>
    /// Charset del código de negocio / activación. Crockford base32 en mayúsculas: 32 caracteres,
    /// excluye I, L, O, U (visualmente ambiguos), que <see cref="NormalizeCode"/> convierte al
    /// carácter canónico (I/L→1, O→0, U→V).
    /// </summary>
    public const string CodeAlphabet = "0123456789ABCDEFGHJKMNPQRSTVWXYZ";

    /// <summary>Longitud del código de negocio (6 caracteres).</summary>
    public const int BusinessCodeLength = 6;

    /// <summary>Longitud del código de activación (6 caracteres).</summary>
    public const int ActivationCodeLength = 6;

    /// <summary>
    /// Genera un código de negocio aleatorio de <see cref="BusinessCodeLength"/> caracteres del charset
    /// <see cref="CodeAlphabet"/> usando un generador criptográfico y descartando los bytes que
    /// introducirían sesgo.
    /// </summary>
    public static string GenerateBusinessCode()
    {
        StringBuilder sb = new StringBuilder(BusinessCodeLength);
        byte[] random = new byte[1];
        // With the 32-character alphabet, 256 % 32 is 0, so the bound is 256 and no byte is
        // rejected. The loop only discards bytes if the alphabet length stops dividing 256; for
        // example, 36 gives 252 and rejects 252–255.
        int upperBound = 256 - (256 % CodeAlphabet.Length);
        while (sb.Length < BusinessCodeLength)
        {
            System.Security.Cryptography.RandomNumberGenerator.Fill(random);
            if (random[0] < upperBound)
            {
                // Every index from 0 to 31 is hit by exactly 8 of the 256 byte values, so each
                // character is equally likely.
                sb.Append(CodeAlphabet[random[0] % CodeAlphabet.Length]);
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Normaliza un código del enrolamiento a los caracteres permitidos (<see cref="CodeAlphabet"/>):
    /// elimina guiones, espacios, tabuladores y saltos de línea; pasa a mayúsculas; aplica las equivalencias
    /// Crockford base32 (I/L→1, O→0, U→V) y descarta el resto. La cadena resultante puede quedar más
    /// corta de lo tipeado.
    /// </summary>
    public static string NormalizeCode(string? code)
    {
        // Null, empty or whitespace-only input yields an empty string, which never matches a code
        // length.
        if (string.IsNullOrWhiteSpace(code)) return string.Empty;
        StringBuilder sb = new StringBuilder(code.Length);
        foreach (char ch in code)
        {
            // Separators are dropped before mapping, so "ab-c 12" normalizes to "ABC12".
            if (ch == '-' || ch == ' ' || ch == '\t' || ch == '\r' || ch == '\n') continue;
            // Invariant culture keeps 'i' mapping to 'I' and then '1' regardless of the current
            // culture.
            char mapped = char.ToUpperInvariant(ch);
            switch (mapped)
            {
                case 'I':
                case 'L':
                    mapped = '1';
                    break;
                case 'O':
                    mapped = '0';
                    break;
                case 'U':
                    mapped = 'V';
                    break;
            }
            // Any character outside the alphabet, including accented or other non-ASCII letters,
            // is silently removed rather than rejected.
            if (CodeAlphabet.IndexOf(mapped) >= 0) sb.Append(mapped);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Acepta solo el código completo de 6 caracteres tras normalizarlo. No se admiten prefijos cortos.
    /// </summary>
    public static bool TryParseActivationCode(string? input, out string businessCode)
    {
        // The out value is always assigned, and stays empty on failure.
        businessCode = string.Empty;

        string normalized = NormalizeCode(input);
        // The length is checked after normalization, so input containing extra stripped characters
        // is still accepted if exactly 6 valid characters remain.
        if (normalized.Length != ActivationCodeLength)
            return false;

        businessCode = normalized;
        return true;
    }

    /// <summary>
    /// Comprueba que una URL pública sea absoluta, https y, salvo que se permita lo local, que no apunte a
    /// localhost ni a una dirección IPv4 privada o de loopback. Devuelve true si es válida y deja problem vacío;
    /// si no, problem explica qué corregir.
    /// </summary>
    /// <param name="url">URL a validar (p. ej. "https://mi-app.example").</param>
    /// <param name="problem">Mensaje con el motivo si la URL no es válida (vacío si sí).</param>
    /// <param name="allowLocal">Solo para depuración local: si es true, permite localhost y direcciones privadas (sigue exigiendo https).</param>
    public static bool IsValidPublicUrl(string? url, out string problem, bool allowLocal = false)
    {
        problem = string.Empty;

        if (string.IsNullOrWhiteSpace(url))
        {
            problem = "La URL publica esta vacia (LocalBaseUrl:BaseUrl).";
            return false;
        }

        if (!Uri.TryCreate(url, UriKind.Absolute, out Uri? uri))
        {
            problem = $"La URL publica no es absoluta: '{url}'.";
            return false;
        }

        if (uri.Scheme != Uri.UriSchemeHttps)
        {
            problem = $"La URL publica debe ser https: '{url}'.";
            return false;
        }

        string host = uri.Host;

        // Local mode still requires an absolute https URL; only the host checks are skipped.
        if (allowLocal)
        {
            return true;
        }

        if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)
            || host.EndsWith(".localhost", StringComparison.OrdinalIgnoreCase))
        {
            problem = $"La URL publica apunta a localhost: '{url}'. "
                    + "Configure LocalBaseUrl:BaseUrl con el dominio real del negocio.";
            return false;
        }

        // Only literal IP hosts are checked here; host names are not resolved.
        if (IPAddress.TryParse(host, out IPAddress? ip) && IsPrivateOrLoopback(ip))
        {
            problem = $"La URL publica apunta a una direccion privada o de loopback: '{url}'.";
            return false;
        }

        return true;
    }

    /// <summary>true si la IP es loopback, o una IPv4 privada o link-local.</summary>
    private static bool IsPrivateOrLoopback(IPAddress ip)
    {
        // For IPv6 only loopback counts; the private ranges below are IPv4 only.
        if (IPAddress.IsLoopback(ip)) return true;
        if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
        {
            byte[] b = ip.GetAddressBytes();
            if (b[0] == 10) return true;                                  // 10.0.0.0/8
            // The second octet runs from 16 to 31, which makes up the /12 block.
            if (b[0] == 172 && b[1] >= 16 && b[1] <= 31) return true;     // 172.16.0.0/12
            if (b[0] == 192 && b[1] == 168) return true;                  // 192.168.0.0/16
            if (b[0] == 169 && b[1] == 254) return true;                  // link-local
        }

        return false;
    }
}
