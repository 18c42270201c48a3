/*
 * Shared static helpers for a client and server order system. They hold process-wide HTTP
 * settings, move Remote.Linq expressions to and from JSON, check opening hours and pickup or
 * delivery times per location time zone, and compute order, item and purchase-order totals in
 * place. UpdateOrder calls UpdateOrderItem on every line, and each line's prices come from the
 * ResolveModulePrice family. GetNewOrderPaymentFromOrder builds its payment on top of UpdateOrder.
 * ServerCertificateCustomValidationCallback must be set before SharedTransport is first read,
 * because that handler is built once and keeps the callback it saw then.
 */
using AutoMapper;
using DBModel;
using DBModel.Enums;
using DBModel.Extensions;
using DBModel.Models;
using Microsoft.AspNetCore.Cryptography.KeyDerivation;
using Newtonsoft.Json;
using Remote.Linq;
using Remote.Linq.Expressions;
using Remote.Linq.Newtonsoft.Json;
using LambdaExpression = Remote.Linq.Expressions.LambdaExpression;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using TimeZoneConverter;
using Expression = Remote.Linq.Expressions.Expression;
namespace ShareLibrary
{
    /// <summary>
    /// Every member is static, so the properties below are process-wide settings that every caller
    /// in the process shares.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Plain mutable global. Callers that need a usable value should read SafeBaseAddress,
        /// which also collapses repeated slashes.
        /// </summary>
        public static string BaseAddress { get; set; } = "https://google.com/";

        /// <summary>
        /// BaseAddress con normalización: si BaseAddress está vacío, devuelve el valor por defecto.
        /// </summary>
        public static string SafeBaseAddress
        {
            get
            {
                return string.IsNullOrWhiteSpace(BaseAddress) ? "https://localhost/" : NormalizeUrl(BaseAddress);
            }
        }

        public static string UnauthorizedRedirectPath { get; set; } = "./login";
        public static string? DeviceId { get; set; }
        public static string? DeviceSecret { get; set; }

        /// <summary>
        /// Permite a la app cliente inyectar un validador de certificado SSL para
        /// HTTP clients creados vía <see cref="CreateHttpClientHandler"/>.
        /// </summary>
        public static Func<HttpRequestMessage, System.Security.Cryptography.X509Certificates.X509Certificate2?, System.Security.Cryptography.X509Certificates.X509Chain?, System.Net.Security.SslPolicyErrors, bool>? ServerCertificateCustomValidationCallback
        {
            get; set;
        }

        /// <summary>
        /// Crea handler respetando el callback global seteado por el cliente.
        /// </summary>
        public static System.Net.Http.HttpClientHandler CreateHttpClientHandler()
        {
            // Each call returns a new handler. The global callback is copied only when it is
            // non-null, so the platform's default certificate validation applies otherwise.
            var handler = new System.Net.Http.HttpClientHandler();
            if (ServerCertificateCustomValidationCallback != null)
                handler.ServerCertificateCustomValidationCallback = ServerCertificateCustomValidationCallback;
            return handler;
        }

        /// <summary>
        /// Transport COMPARTIDO para los HttpClient creados por la ShareLibrary.
        /// Como es UNA sola instancia, el pool de conexiones TCP/TLS se reutiliza.
        /// El callback ServerCertificateCustomValidationCallback debe asignarse ANTES del primer
        /// acceso: el lazy captura la config al crearse.
        /// </summary>
        private static readonly System.Lazy<System.Net.Http.HttpClientHandler> _sharedTransport =
            new(() =>
            {
                // Runs once under ExecutionAndPublication, so concurrent first readers all get the
                // same handler. Changing the callback afterwards has no effect on it.
                var h = CreateHttpClientHandler();
                // Cookies DESACTIVADAS en el transport compartido para que no se compartan entre clientes.
                try { h.UseCookies = false; } catch (NotSupportedException) { /* otros TFMs (Android/iOS) */ }
                return h;
            }, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// Acceso al transport compartido.
        /// </summary>
        public static System.Net.Http.HttpClientHandler SharedTransport => _sharedTransport.Value;

        /// <summary>
        /// Hook de diagnóstico opcional para registrar fallos de conexión.
        /// </summary>
        public static Action<string>? HttpFailureLog { get; set; }

        /// <summary>
        /// Adds amtOfTime units of the chosen kind to StartDate. For example, Month with 2 turns 31
        /// Jan into the last day of March's predecessor month, because AddMonths clamps to the
        /// month's length.
        /// </summary>
        public static DateTime GetExpDate(DateTime StartDate, TimeAmtType timeAmtType, int amtOfTime)
        {
            switch (timeAmtType)
            {
                case TimeAmtType.Minute:
                    return (StartDate).AddMinutes(amtOfTime);
                case TimeAmtType.Hour:
                    return (StartDate).AddHours(amtOfTime);
                case TimeAmtType.Day:
                    return (StartDate).AddDays(amtOfTime);
                case TimeAmtType.Month:
                    return (StartDate).AddMonths(amtOfTime);
                case TimeAmtType.Year:
                    return (StartDate).AddYears(amtOfTime);
            }
            // Any enum value not listed above falls through to the current local time, and
            // StartDate is ignored.
            return DateTime.Now;
        }
        public static Remote.Linq.Expressions.Expression DeserialiseRemoteExpression<TExpression>(string json)
    where TExpression : Remote.Linq.Expressions.Expression
        {
            // A new settings object is built on each call, and ConfigureRemoteLinq makes
            // Newtonsoft write and read the type information Remote.Linq nodes need.
            // SerialiseRemoteExpression uses the same setup, so the two round-trip each other's
            // JSON.
            var settings = new JsonSerializerSettings().ConfigureRemoteLinq();
            // The result is returned as the base Expression type. A JSON literal null gives null
            // despite the non-nullable return type.
            return JsonConvert.DeserializeObject<TExpression>(json, settings)!;
        }

        public static string SerialiseRemoteExpression<TExpression>(TExpression expression)
            where TExpression : Remote.Linq.Expressions.Expression
        {
            var settings = new JsonSerializerSettings().ConfigureRemoteLinq();
            return JsonConvert.SerializeObject(expression, settings)!;
        }
        public static System.Linq.Expressions.Expression<Func<T, TResult>> ToLinqExpression<T, TResult>(LambdaExpression expression)
        {
            // Rebuilds the remote lambda as a System.Linq lambda. Its body and parameters are then
            // wrapped again as a typed Expression<Func<T, TResult>>, and Expression.Lambda throws
            // if the parameter count or types or the body type do not match T and TResult.
            var linqLambda = expression.ToLinqExpression();
            return System.Linq.Expressions.Expression.Lambda<Func<T, TResult>>(linqLambda.Body, linqLambda.Parameters);
        }
        public static string? ConvertirListToStr(List<string> input)
        {
            try
            {
                // A null list and an empty list both give null, not an empty string. ["a","b"]
                // gives "a,b" with no spaces.
                if (input?.Count > 0)
                {
                    return string.Join(",", input);
                }
            }
            catch { }
            return null;
        }
        public static List<string> ConvertStrToList(string input, char splitChar)
        {
            try
            {
                // A null, empty or whitespace-only input gives an empty list.
                if (string.IsNullOrWhiteSpace(input))
                {
                    return new List<string>();
                }

                // Segments are neither trimmed nor dropped, so "a,,b" split on ',' gives ["a", "",
                // "b"].
                return input.Split(splitChar).Select(s => s).ToList();
            }
            catch { }
            return new List<string>();
        }
        public static string? ReturnBase64FromFilePath(string filePath)
        {
            try
            {
                // Reads the whole file into memory. Any failure, such as a missing path, a denied
                // access or a null path, gives null instead of throwing.
                return Convert.ToBase64String(File.ReadAllBytes(filePath));
            }
            catch { }
            return null;
        }
        public static byte[]? ReturnByteArrayFromBase64(string base64String)
        {
            try
            {
                // Malformed or null input throws inside Convert and is turned into a null result.
                return Convert.FromBase64String(base64String);
            }
            catch
            {
            }
            return null;
        }


        public static bool LocationTimeOpened(LocationTB location, string clientTimeZoneId)
        {
            try
            {
                // Normaliza TimeZoneId a zona horario IANA compatible globalmente
                var locationZone = TZConvert.GetTimeZoneInfo(location.TimeZoneId);
                // Both ids are resolved through TimeZoneConverter, so either an IANA id or a
                // Windows id resolves. An unknown id throws, and the catch below turns that into
                // false.
                var clientZone = TZConvert.GetTimeZoneInfo(clientTimeZoneId);

                // The location counts as open only when the client resolves to the same zone as
                // the location. Any other zone gives false before the hours are checked.
                if (!string.Equals(locationZone.Id, clientZone.Id, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                var currentLocationTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, locationZone);
                var currentTimeOnly = TimeOnly.FromDateTime(currentLocationTime);

                // Only the first DaysWeekInfo entry for today's weekday in the location's zone is
                // used. A missing entry gives false.
                if (location.DateTimeInfo?.DaysWeekInfo?.FirstOrDefault(x => x.Day == currentLocationTime.DayOfWeek) is { } dayWeek)
                {
                    // Both ends are inclusive: with hours 09:00 to 17:00, exactly 17:00 counts as
                    // open. A missing OpeningTime or ClosingTime throws, which leads to false.
                    return currentTimeOnly >= TimeOnly.FromTimeSpan(dayWeek.OpeningTime!.Value)
                           && currentTimeOnly <= TimeOnly.FromTimeSpan(dayWeek.ClosingTime!.Value);
                }
            }
            catch
            {
            }
            return false;
        }
        public static TimeZoneInfo? GetSystemLocation()
        {
            try
            {
                return TimeZoneInfo.Local;
            }
            catch
            {
            }
            return null;
        }
        public static List<string>? GetLocationTimeList()
        {
            try
            {
                List<string> returnList = new List<string>();

                // Matching is a case-insensitive substring test on the zone Id. Windows hosts
                // report Windows ids and other hosts usually report IANA ids, which is why both
                // spellings of each zone are listed.
                var EasternTimeZones = TimeZoneInfo.GetSystemTimeZones()
            .Where(tz => tz.Id.Contains("Eastern Standard Time", StringComparison.OrdinalIgnoreCase) ||
                         tz.Id.Contains("America/New_York", StringComparison.OrdinalIgnoreCase) ||
                         tz.Id.Contains("Central Standard Time", StringComparison.OrdinalIgnoreCase) ||
                         tz.Id.Contains("America/Chicago", StringComparison.OrdinalIgnoreCase) ||
                         tz.Id.Contains("Mountain Standard Time", StringComparison.OrdinalIgnoreCase) ||
                         tz.Id.Contains("America/Denver", StringComparison.OrdinalIgnoreCase) ||
                         tz.Id.Contains("Pacific Standard Time", StringComparison.OrdinalIgnoreCase) ||
                         tz.Id.Contains("America/Los_Angeles", StringComparison.OrdinalIgnoreCase) ||
                         tz.Id.Contains("Hawaiian Standard Time", StringComparison.OrdinalIgnoreCase) ||
                         tz.Id.Contains("Pacific/Honolulu", StringComparison.OrdinalIgnoreCase) ||
                         tz.Id.Contains("Alaskan Standard Time", StringComparison.OrdinalIgnoreCase) ||
                         tz.Id.Contains("America/Anchorage", StringComparison.OrdinalIgnoreCase))
            .ToList();

                // When any Id contains '/', the host uses IANA ids, and each match is converted to
                // its Windows id. Both branches therefore return Windows ids. A conversion failure
                // makes the whole method return null.
                if (EasternTimeZones.Any(x => x.Id.Contains(@"/")))
                {
                    foreach (var tz in EasternTimeZones)
                    {
                        returnList.Add(TZConvert.IanaToWindows(tz.Id));
                    }
                }
                else
                {
                    returnList = EasternTimeZones.Select(x => x.Id).ToList();
                }
                return returnList;
            }
            catch
            {
            }
            return null;
        }
        public static List<TimeOnly>? GetAvailableTimes(LocationDTO location, OrderDTO order)
        {
            try
            {
                // Slots are offered every 30 minutes for the target day of the order's pickup or
                // delivery schedule. Any failure, including an order type other than PickUp or
                // Delivery, returns null rather than an empty list.
                List<TimeOnly> returnList = [];

                TimeZoneInfo locationZone = TZConvert.GetTimeZoneInfo(location.TimeZoneId);
                DateTime currentLocationTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, locationZone);

                List<DaysWeekInfo>? lDaysWeekInfo = null;
                switch (order.OrderType)
                {
                    case OrderType.PickUp:
                        lDaysWeekInfo = location.DateTimeInfo?.PickUpDaysWeekInfo;
                        break;
                    case OrderType.Delivery:
                        lDaysWeekInfo = location.DateTimeInfo?.DeliveryDaysWeekInfo;
                        break;
                }

                // The numeric value of SpecificationDateType is used as a day offset from the
                // location's current date to pick the weekday entry. When no entry matches,
                // dayInfo is null and the dereference below throws, which gives null.
                DaysWeekInfo? dayInfo = lDaysWeekInfo?.FirstOrDefault(x =>
                    x.Day == currentLocationTime.AddDays((int)order.OrderSpecificationsModel.SpecificationDateType).DayOfWeek);

                // For today, a store that has not opened yet offers the full day. After opening,
                // slots start from the current time. After closing, neither branch runs and the
                // list stays empty.
                if (order.OrderSpecificationsModel.SpecificationDateType == OrderSpecificationDateType.Today)
                {
                    // Hoy: si aún no abre, todo el día; si ya abrió, desde la hora actual hasta el cierre.
                    if (currentLocationTime.TimeOfDay < dayInfo!.OpeningTime!.Value)
                    {
                        returnList = GenerateTimes(dayInfo.OpeningTime.Value, dayInfo.ClosingTime!.Value);
                    }
                    else if (currentLocationTime.TimeOfDay < dayInfo.ClosingTime!.Value)
                    {
                        returnList = GenerateTimes(currentLocationTime.TimeOfDay, dayInfo.ClosingTime.Value);
                    }
                }
                else
                {
                    // For a later day, the whole opening-to-closing window is offered regardless
                    // of the current time.
                    returnList = GenerateTimes(dayInfo!.OpeningTime!.Value, dayInfo.ClosingTime!.Value);
                }
                return returnList;
            }
            catch
            {
            }
            return null;
        }

        private static List<TimeOnly> GenerateTimes(TimeSpan initialTime, TimeSpan endTime)
        {
            List<TimeOnly> times = [];
            // Fractional minutes are truncated, so 10:10:45 counts as 610 minutes.
            int startMinutes = (int)initialTime.TotalMinutes;
            int endMinutes = (int)endTime.TotalMinutes;

            // Calcula la hora inicial ajustada a múltiplos de 30 minutos + 30 minutos adicionales
            int adjustedStartMinutes = startMinutes % 30 == 0
                ? startMinutes + 30
                : startMinutes + (30 - startMinutes % 30) + 30;

            // Genera los horarios cada 30 minutos hasta el tiempo final
            for (int minutes = adjustedStartMinutes; minutes <= endMinutes; minutes += 30)
            {
                times.Add(TimeOnly.FromTimeSpan(TimeSpan.FromMinutes(minutes)));
            }

            return times;
        }
        public static DateTime? ValidateOrderTime(LocationDTO location, OrderDTO order)
        {
            try
            {
                // Returns the order's target date and time in the location's wall-clock time. It
                // returns null when the service is disabled, when no schedule entry exists, when
                // the time falls outside the hours, or when anything throws.
                TimeZoneInfo locationZone = TZConvert.GetTimeZoneInfo(location.TimeZoneId);
                DateTime currentLocationTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, locationZone);


                List<DaysWeekInfo>? lDaysWeekInfo = null;

                switch (order.OrderType)
                {
                    case OrderType.PickUp:
                        // A disabled service stops the check at once, before any schedule lookup.
                        if (location.DisabledPickUp)
                        {
                            return null;
                        }
                        lDaysWeekInfo = location.DateTimeInfo?.PickUpDaysWeekInfo;
                        break;
                    case OrderType.Delivery:
                        {

                            if (location.DisabledDelivery)
                            {
                                return null;
                            }
                            lDaysWeekInfo = location.DateTimeInfo?.DeliveryDaysWeekInfo;
                            break;
                        }
                }
                // The same day-offset rule as GetAvailableTimes picks the weekday entry. A null
                // schedule list, or an order type with no schedule, skips to the null result.
                if (lDaysWeekInfo is not null && lDaysWeekInfo.FirstOrDefault(x => x.Day == currentLocationTime.AddDays((int)order.OrderSpecificationsModel.SpecificationDateType).DayOfWeek) is DaysWeekInfo dWI)
                {
                    TimeSpan? orderTimeToApply = null;
                    switch (order.OrderSpecificationsModel.SpecificationTimeType)
                    {
                        case OrderSpecificationTimeType.XMinutesLater:
                            {
                                orderTimeToApply = currentLocationTime.TimeOfDay;
                                // The item preparation minutes are summed, and a sum of 0 falls
                                // back to 30. The time is now + prep + 20. At 12:00 with preps 15
                                // and 10 this gives 12:45. With no items it gives 12:50.
                                int preparationTime = order.Items?.Sum(x => x.Product?.DateTimeInfo?.PreparationTime ?? 0) ?? 0;
                                preparationTime = preparationTime > 0 ? preparationTime : 30;
                                // The addition is on a TimeSpan, so 23:30 + 50 minutes gives
                                // 1.00:20. That value is later than any closing time and therefore
                                // gives null.
                                orderTimeToApply = orderTimeToApply.Value.Add(TimeSpan.FromMinutes(preparationTime + 20));
                                break;
                            }
                        case OrderSpecificationTimeType.AtCustomTime:
                            {
                                TimeOnly timeOnly = order.OrderSpecificationsModel.TimeSpecification!.Value;
                                orderTimeToApply = timeOnly.ToTimeSpan();
                                break;
                            }
                    }
                    // Both ends are inclusive. When orderTimeToApply is still null, for a time
                    // type not handled above, the lifted comparisons are false and the result is
                    // null.
                    if (orderTimeToApply >= dWI.OpeningTime!.Value && orderTimeToApply <= dWI.ClosingTime!.Value)
                    {
                        var retValue = currentLocationTime.AddDays((int)order.OrderSpecificationsModel.SpecificationDateType);
                        // Time is dropped from the target day and replaced with the chosen time of
                        // day. With a 0 offset at 12:00 and a 12:45 target, the result is today at
                        // 12:45 local to the location.
                        retValue = retValue.Date.Add(orderTimeToApply.Value);
                        return retValue;
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Hora estimada de recogida/entrega: recepción (o creación) de la orden más el tiempo
        /// de preparación, en hora local.
        /// </summary>
        public static DateTime GetOrderTimeToPickup(OrderDTOMini order)
        {
            // The UTC received time is preferred. Otherwise CreatedDate is read through the
            // SystemId cast and converted to UTC. PreparationTime is added in minutes, and the
            // result is converted to the machine's local zone, not the location's zone.
            var timeToPickUpUTC = order.ReceivedDateTimeUtC ?? ((SystemId)order).CreatedDate.ToUniversalTime();
            timeToPickUpUTC = timeToPickUpUTC.AddMinutes(order.PreparationTime);
            return timeToPickUpUTC.ToLocalTime();
        }

        /// <summary>
        /// Same calculation as the OrderDTOMini overload, applied to the full order.
        /// </summary>
        public static DateTime GetOrderTimeToPickup(OrderDTO order)
        {
            var timeToPickUpUTC = order.ReceivedDateTimeUtC ?? ((SystemId)order).CreatedDate.ToUniversalTime();
            timeToPickUpUTC = timeToPickUpUTC.AddMinutes(order.PreparationTime);
            return timeToPickUpUTC.ToLocalTime();
        }

        /// <summary>
        /// Texto del [Description] de un valor de enum (su nombre si no lo tiene).
        /// </summary>
        public static string GetDescription(Enum value)
        {
            return DBModel.Extensions.EnumExtensions.GetDescription(value);
        }

        /// <summary>
        /// Recomputes every order amount in place and returns the same instance. Exceptions are
        /// wrapped in InvalidOperationException, so callers see a single error type. Example:
        /// subtotal 100, tax 7%, coupon 10%, convenience 3%, delivery 5 give 100 - 10 + 7 + 5 + 3 =
        /// 105. A 2% network fee adds 2.10 for 107.10, and a 3% surcharge adds 3.21 for 110.31.
        /// </summary>
        public static OrderDTO UpdateOrder(OrderDTO item)
        {
            try
            {
                // A positive quote fee is divided by 100, so a fee of 799 gives a DeliveryAmt of
                // 7.99. Otherwise the existing DeliveryAmt, such as one set by
                // SetDeliveryBusinessFee, is kept.
                item.DeliveryAmt = item.UberModel?.QuoteResponse?.fee > 0m ? (decimal)item.UberModel.QuoteResponse.fee / 100 : item.DeliveryAmt;
                // Every derived amount is zeroed before the sums so that recomputing an order
                // never adds on top of stale values.
                item.TotalAmt = 0m;
                item.TaxesAmt = 0m;
                item.SubtotalAmt = 0m;
                item.DiscountAmt = 0m;
                item.AmountPaid = 0m;
                item.AmountDue = 0m;
                item.ConvenienceFeeAmount = 0m;
                item.NetworkFeeAmount = 0m;
                item.CashDiscountAmount = 0m;
                item.CouponDiscountAmount = 0m;
                item.CustomerDiscountAmount = 0m;
                item.SurchargeAmt = 0m;

                if (item.Status == OrderStatus.Cancel)
                {
                    item.DeliveryAmt = 0;
                }

                // Each line receives the order's tax rate. It also inherits the order's ModuleType
                // when it has none of its own. The line is then recomputed before the order-level
                // sums read it.
                foreach (var subItem in item.Items)
                {
                    subItem.TaxestToApplied = item.TaxestToApplied;
                    subItem.ModuleType ??= item.ModuleType;
                    UpdateOrderItem(subItem);
                }

                // Runs over all lines after their own totals are set and before the order sums
                // read them.
                PricingInfoEngine.ApplyPricingInfo(item.Items);

                // Returned lines are left out here, although UpdateOrderItem already sets their
                // quantity, and so their amounts, to zero.
                item.SubtotalAmt = item.Items.Where(x => x.Status != OrderItemStatus.FoodReturned).Sum(x => x.SubtotalAmt);

                item.DiscountAmt = item.Items.Where(x => x.Status != OrderItemStatus.FoodReturned).Sum(x => x.DiscountAmt);

                if (item.TaxestToApplied > 0)
                {
                    // Tax is charged on the line subtotals, before any discount, and only for
                    // lines whose product is loaded and not tax-exempt. A null product makes the
                    // comparison false, so such a line is not taxed.
                    item.TaxesAmt = item.Items.Where(x => x.Status != OrderItemStatus.FoodReturned && x.Product?.TaxExcept == false).Sum(x => x.SubtotalAmt) * item.TaxestToApplied / 100;
                }
                item.TaxesAmt = Math.Round(item.TaxesAmt, 2, MidpointRounding.AwayFromZero);

                if (item.CashDiscountPercent > 0)
                {
                    // El descuento por pago en efectivo se aplica sobre lo pagado en efectivo.
                    if (item.LPayments?.Count > 0)
                    {
                        // Only cash payments feed the cash discount: 40.00 paid in cash at 5%
                        // gives 2.00. Without payments, no cash discount is applied.
                        if (item.LPayments.Any(x => x.PaymentMethodType == PaymentMethodType.Cash))
                        {
                            item.CashDiscountAmount =
                                item.LPayments.Where(x => x.PaymentMethodType == PaymentMethodType.Cash).Sum(x => x.Amount) *
                                (item.CashDiscountPercent / 100);
                            item.CashDiscountAmount = Math.Round(item.CashDiscountAmount, 2, MidpointRounding.AwayFromZero);
                        }
                    }
                }
                if (item.CouponDiscountPercent > 0)
                {
                    // Coupon and customer discounts are both percentages of the order subtotal, so
                    // both can apply to the same base at once.
                    item.CouponDiscountAmount = item.SubtotalAmt * (item.CouponDiscountPercent / 100);
                    item.CouponDiscountAmount = Math.Round(item.CouponDiscountAmount, 2, MidpointRounding.AwayFromZero);
                }
                if (item.CustomerDiscountPercent > 0)
                {
                    item.CustomerDiscountAmount = item.SubtotalAmt * (item.CustomerDiscountPercent / 100);
                    item.CustomerDiscountAmount = Math.Round(item.CustomerDiscountAmount, 2, MidpointRounding.AwayFromZero);
                }

                // DiscountAmt already holds the line discounts, and the three order-level
                // discounts are added on top.
                item.DiscountAmt += item.CashDiscountAmount + item.CouponDiscountAmount + item.CustomerDiscountAmount;

                if (item.ConvenienceFeePercent > 0)
                {
                    // The convenience fee is based on the subtotal and is not reduced by
                    // discounts.
                    item.ConvenienceFeeAmount = item.SubtotalAmt * (item.ConvenienceFeePercent / 100);
                    item.ConvenienceFeeAmount = Math.Round(item.ConvenienceFeeAmount, 2, MidpointRounding.AwayFromZero);
                }

                item.TotalAmt = item.SubtotalAmt - item.DiscountAmt + item.TaxesAmt
                              + item.DeliveryAmt + item.ConvenienceFeeAmount;

                // The network fee uses the running total, which already includes taxes, delivery
                // and the convenience fee. It is skipped when that total is zero or negative.
                if (item.NetworkFeePercent > 0 && item.TotalAmt > 0)
                {
                    item.NetworkFeeAmount = item.TotalAmt * (item.NetworkFeePercent / 100);
                    item.NetworkFeeAmount = Math.Round(item.NetworkFeeAmount, 2, MidpointRounding.AwayFromZero);
                    item.TotalAmt += item.NetworkFeeAmount;
                }

                // Si algún pago ya trae recargo se toma de los pagos; si no, se calcula sobre el total.
                if (item.LPayments?.Count > 0 && item.LPayments.Any(x => x.SurchargeAmount > 0))
                {
                    item.SurchargeAmt = item.LPayments.Where(x => x.SurchargeAmount > 0)
                                                      .Sum(x => x.SurchargeAmount);
                    item.SurchargePercent = item.LPayments.Where(x => x.SurchargePercent > 0)
                                                          .FirstOrDefault()?.SurchargePercent
                                          ?? item.SurchargePercent;
                }
                else if (item.SurchargePercent > 0)
                {
                    // Otherwise the surcharge is a percentage of the total, which already includes
                    // the network fee.
                    item.SurchargeAmt = item.TotalAmt * (item.SurchargePercent / 100);
                }
                item.SurchargeAmt = Math.Round(item.SurchargeAmt, 2, MidpointRounding.AwayFromZero);
                item.TotalAmt += item.SurchargeAmt;

                // Every payment counts toward AmountPaid. AmountDue can be negative when payments
                // exceed the total.
                item.AmountPaid = (item.LPayments != null && item.LPayments.Count > 0) ? item.LPayments.Sum(x => x.Amount) : 0;
                item.AmountDue = item.TotalAmt - item.AmountPaid;

                // The final pass rounds half away from zero to cents, so 2.345 becomes 2.35.
                item.DeliveryAmt = Math.Round(item.DeliveryAmt, 2, MidpointRounding.AwayFromZero);
                item.TotalAmt = Math.Round(item.TotalAmt, 2, MidpointRounding.AwayFromZero);
                item.TaxesAmt = Math.Round(item.TaxesAmt, 2, MidpointRounding.AwayFromZero);
                item.SubtotalAmt = Math.Round(item.SubtotalAmt, 2, MidpointRounding.AwayFromZero);
                item.DiscountAmt = Math.Round(item.DiscountAmt, 2, MidpointRounding.AwayFromZero);
                item.AmountPaid = Math.Round(item.AmountPaid, 2, MidpointRounding.AwayFromZero);
                item.AmountDue = Math.Round(item.AmountDue, 2, MidpointRounding.AwayFromZero);
                item.ConvenienceFeeAmount = Math.Round(item.ConvenienceFeeAmount, 2, MidpointRounding.AwayFromZero);
                item.NetworkFeeAmount = Math.Round(item.NetworkFeeAmount, 2, MidpointRounding.AwayFromZero);
                item.CashDiscountAmount = Math.Round(item.CashDiscountAmount, 2, MidpointRounding.AwayFromZero);
                item.CouponDiscountAmount = Math.Round(item.CouponDiscountAmount, 2, MidpointRounding.AwayFromZero);


                // PaymentsType is derived last, from the order's payments.
                item.PaymentsType = item.GetPaymentsType();
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Error calculando los totales de la orden.", ex);
            }

            return item;
        }


        /// <summary>
        /// Resuelve el precio unitario de un ModuleType dado sobre una lista de <see cref="ModulePriceInfo"/>.
        /// Si no hay match (o moduleType null, o lista vacía), cae al defaultPrice (legacy).
        /// </summary>
        public static decimal ResolveModulePrice(List<ModulePriceInfo>? prices, decimal defaultPrice, LicenseModuleType? moduleType)
        {
            // A null module or a null price list keeps the default price. An empty list also ends
            // with the default, because no entry matches.
            if (moduleType is null || prices is null)
            {
                return defaultPrice;
            }
            // The first entry for the module that has a UnitPrice wins. Entries with a null
            // UnitPrice are skipped, so a later priced entry for the same module can still match.
            var match = prices.FirstOrDefault(x => x.ModuleType == moduleType.Value && x.UnitPrice.HasValue);
            return match?.UnitPrice ?? defaultPrice;
        }

        /// <summary>
        /// Precio unitario de <paramref name="product"/> para el ModuleType dado. Si el producto
        /// no tiene override para ese módulo (o la lista <c>ModulePrices</c> está vacía), retorna
        /// <see cref="ProductDTO.UnitPrice"/> legacy.
        /// </summary>
        public static decimal GetUnitPriceForModule(ProductDTO? product, LicenseModuleType? moduleType)
        {
            // A null product is priced at 0.
            return product is null ? 0m : ResolveModulePrice(product.ModulePrices, product.UnitPrice, moduleType);
        }

        /// <summary>
        /// Precio unitario de un subproducto para el ModuleType dado.
        /// </summary>
        public static decimal GetSubProductPriceForModule(SubProductDTO? subProduct, LicenseModuleType? moduleType)
        {
            return subProduct is null ? 0m : ResolveModulePrice(subProduct.ModulePrices, subProduct.UnitPrice, moduleType);
        }

        /// <summary>
        /// Precio de un modificador personalizado para el ModuleType dado.
        /// </summary>
        public static decimal GetModifierPriceForModule(ModifierCustomDTO? modifier, LicenseModuleType? moduleType)
        {
            return modifier is null ? 0m : ResolveModulePrice(modifier.ModulePrices, modifier.Price, moduleType);
        }

        /// <summary>
        /// Precio total del producto = UnitPrice (resuelto por módulo) + suma de subproductos
        /// (cada uno resuelto por módulo y multiplicado por su cantidad).
        /// </summary>
        public static decimal GetCalculatePriceForModule(ProductDTO product, LicenseModuleType? moduleType)
        {
            // Example: unit price 10 with subproducts 1.50 × 2 and 0.75 × 1 gives 10 + 3.00 + 0.75
            // = 13.75. A null product gives 0.
            return GetUnitPriceForModule(product, moduleType) +
                   (product?.SubProducts?.Sum(x => GetSubProductPriceForModule(x, moduleType) * x.Qty) ?? 0);
        }

        /// <summary>
        /// Recomputes one line in place. SubtotalAmtUnit is the price of one unit with its selected
        /// extras, and SubtotalAmt is that times Qty. Example: price 8, a modifier 0.50 × 2, and a
        /// subproduct at 2 plus a 0.25 modifier with subproduct qty 2 give 8 + 1 + 4.50 = 13.50 per
        /// unit. A line qty of 3 then gives 40.50.
        /// </summary>
        public static OrderItemDTO UpdateOrderItem(OrderItemDTO item)
        {
            try
            {

                // A returned line gets quantity zero, so its subtotal, tax, discount and total all
                // end at zero.
                if (item.Status == OrderItemStatus.FoodReturned)
                {
                    item.Qty = 0;
                }
                item.TotalAmt = 0;
                item.TaxesAmt = 0;
                item.SubtotalAmt = 0;
                item.SubtotalAmtUnit = 0;
                item.DiscountAmt = 0;

                item.VirtualPrinterId = item.Product?.VirtualPrinterId;
                // A free line costs 0. Otherwise PriceOverride, when present, takes precedence
                // over the module-resolved product price.
                item.UnitPrice = item.IsFree ? 0m : (item.PriceOverride ?? GetUnitPriceForModule(item.Product, item.ModuleType));
                item.SubtotalAmt += item.UnitPrice;                        
                if (item.Product?.ModifiersGroups?.Count > 0)
                {

                    foreach (var itemsGr in item.Product?.ModifiersGroups)
                    {
                        // Each group has its own try block. A group with missing modifiers throws
                        // and is skipped, and the line keeps the amounts gathered so far.
                        try
                        {
                            // Only modifiers marked Selected, read through the SystemId cast, are
                            // priced. Each modifier's own SubtotalAmt is overwritten with price ×
                            // qty.
                            foreach (var mod in itemsGr.ModifiersGroup?.CustomModifiers?.Where(x => ((SystemId)x).Selected))
                            {
                                mod.SubtotalAmt = GetModifierPriceForModule(mod, item.ModuleType) * mod.Qty;
                                item.SubtotalAmt += mod.SubtotalAmt;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                // Sub productos seleccionados
                if(item.Product?.SelectedSubProducts?.Count > 0)
                {
                    foreach (var itemSubPro in item.Product?.SelectedSubProducts)
                    {
                        try
                        {
                            // A subproduct's price begins at its module-resolved price, adds its
                            // selected modifiers, and is then multiplied by the subproduct's own
                            // quantity.
                            itemSubPro.SelectedSubProduct.SubtotalAmt = GetSubProductPriceForModule(itemSubPro.SelectedSubProduct, item.ModuleType);
                            if (itemSubPro.SelectedSubProduct?.SubProduct?.ModifiersGroups != null)
                            foreach (var itemsGr in itemSubPro.SelectedSubProduct?.SubProduct?.ModifiersGroups)
                            {
                                foreach (var mod in itemsGr.ModifiersGroup?.CustomModifiers?.Where(x => ((SystemId)x).Selected))
                                {
                                    mod.SubtotalAmt = GetModifierPriceForModule(mod, item.ModuleType) * mod.Qty;
                                    itemSubPro.SelectedSubProduct.SubtotalAmt += mod.SubtotalAmt;
                                }
                            }
                            itemSubPro.SelectedSubProduct.SubtotalAmt = itemSubPro.SelectedSubProduct.SubtotalAmt * itemSubPro.SelectedSubProduct.Qty; 
                            item.SubtotalAmt += itemSubPro.SelectedSubProduct.SubtotalAmt;
                        }
                        catch
                        { 
                        }
                    }
                }
                item.SubtotalAmtUnit = item.SubtotalAmt;
                item.SubtotalAmt = item.SubtotalAmtUnit * item.Qty;

                if (item.Product?.TaxExcept == false)
                {
                    // Line tax needs a loaded, non-exempt product and is rounded half away from
                    // zero.
                    item.TaxesAmt = item.SubtotalAmt * item.TaxestToApplied / 100;
                    item.TaxesAmt = Math.Round(item.TaxesAmt, 2, MidpointRounding.AwayFromZero);
                }
                if (item.DiscountPercent > 0)
                {
                    item.DiscountAmt = item.SubtotalAmt * item.DiscountPercent / 100;
                    item.DiscountAmt = Math.Round(item.DiscountAmt, 2, MidpointRounding.AwayFromZero);
                }

                // The line total leaves out tax, because UpdateOrder recomputes tax at order
                // level.
                item.TotalAmt = item.SubtotalAmt - item.DiscountAmt;
            }
            catch
            {
            }
            return item;
        }
        public static OrderDTO CleanOrder(OrderDTO data)
        {
            try
            {
                foreach (var item in data.Items)
                {
                    // Only items that have at least one unselected modifier are cleaned. Pricing
                    // counts selected modifiers only, so removing the others leaves the totals
                    // unchanged.
                    if (item.Product?.ModifiersGroups?.Count(x => x.ModifiersGroup?.CustomModifiers?.Any(m => ((SystemId)m).Selected == false) == true) > 0)
                    {
                        foreach (var itemIt in item.Product.ModifiersGroups.OrderBy(x => x.ShowOrder).Where(x => x.ModifiersGroup.CustomModifiers.Any(m => ((SystemId)m).Selected == false)))
                        {
                            itemIt.ModifiersGroup.CustomModifiers.RemoveAll(x => ((SystemId)x).Selected == false);
                        }
                        // Groups whose modifier list becomes empty are removed from the product. A
                        // group with a null ModifiersGroup throws here, and the catch ends
                        // cleaning for the remaining items too.
                        item.Product?.ModifiersGroups?.RemoveAll(x => x.ModifiersGroup.CustomModifiers.Count == 0);
                    }
                    if (item.Product?.SelectedSubProducts?.Count > 0)
                    {
                        foreach (var itemIt in item.Product.SelectedSubProducts)
                        {
                            // The full list of subproduct options is dropped from each selected
                            // subproduct, and only the choice itself stays.
                            itemIt.SubProducts = null;
                        }
                    }
                }
            }
            catch
            {
            }
            return data;
        }
        public static OrderPaymentModel? GetNewOrderPaymentFromOrder(OrderDTO data)
        {
            try
            {
                // UpdateOrder mutates the order passed in. Any calculation error, which
                // UpdateOrder wraps, is caught below and gives null.
                data = UpdateOrder(data);
                // Without an order number, the invoice number is a new GUID on each call, so
                // repeated calls for such an order give different invoice numbers.
                return new OrderPaymentModel()
                {
                    Amount = data.TotalAmt,
                    SurchargePercent = data.SurchargePercent,
                    TaxAmount = data.TaxesAmt,
                    LocationId = data.LocationId,
                    InvoiceNumber = data.OrderNumber ?? Guid.NewGuid().ToString()
                };
            }
            catch
            {
            }
            return null;
        }

        public static ShiftEmployeeDTO UpdateShiftEmployee(ShiftEmployeeDTO item)
        {
            try
            {
                // Each count is multiplied by its face value. 3 quarters and 2 fives give 0.75 +
                // 10.00 = 10.75.
                item.DrawerAmt
                  = (item.Pennies * 0.01m) +
                      (item.Nickels * 0.05m) +
                      (item.Dimes * 0.10m) +
                      (item.Quarters * 0.25m) +
                      (item.HalfDollars * 0.50m) +
                      (item.Dollars * 1m) +
                      (item.Fives * 5m) +
                      (item.Tens * 10m) +
                      (item.Twenties * 20m) +
                      (item.Fifties * 50m) +
                      (item.Hundreds * 100m);
            }
            catch
            {
            }
            return item;
        }
        public static OrderDTO SetQuoteDeliveryOrderRequest(OrderDTO item, LocationDTO pickupLocation, BusinessDTO? business)
        {
            try
            {
                // The delivery amount is reset here; UpdateOrder later takes it from the quote fee
                // when that fee is positive.
                item.DeliveryAmt = 0m;
                // A desired time that is already set is kept. Otherwise the time is now in UTC
                // plus the summed item preparation minutes, or the business default when that sum
                // is 0, or 30 when there is no business.
                if (item.DesiredDateTimeUtC is null)
                {
                    item.DesiredDateTimeUtC = DateTime.UtcNow;
                    // Suma de los tiempos de preparación de los productos del pedido.
                    int preparationTime = item.Items.Sum(x => x.Product?.DateTimeInfo?.PreparationTime ?? 0);
                    // Si los productos no especifican preparación, usa el del negocio (fallback 30).
                    preparationTime = preparationTime > 0 ? preparationTime : business?.DefaultAssapTime ?? 30;
                    item.DesiredDateTimeUtC = item.DesiredDateTimeUtC.Value.AddMinutes(preparationTime);
                }

                if (item.OrderType == OrderType.Delivery)
                {
                    // Each address is serialized with System.Text.Json as an object holding a
                    // one-element Streets array, followed by city, state, zip code and country.
                    var pick_up_address = new { Streets = new[] { pickupLocation.Address!.Address }, pickupLocation.Address.City, pickupLocation.Address.State, pickupLocation.Address.ZipCode, pickupLocation.Address.Country };
                    var drop_off_address = new { Streets = new[] { item.DeliveryAddress!.Address }, item.DeliveryAddress.City, item.DeliveryAddress.State, item.DeliveryAddress.ZipCode, item.DeliveryAddress.Country };
                    // A new delivery model replaces any existing one, so an earlier quote response
                    // on the order is discarded. A missing address or contact throws, the catch
                    // leaves the order partly updated, and the order is returned.
                    item.UberModel = new OrderDeliveryModel
                    {
                        QuoteRequest = new UberQuoteRequestModel()
                        {
                            pickup_address = System.Text.Json.JsonSerializer.Serialize(pick_up_address),
                            dropoff_address = System.Text.Json.JsonSerializer.Serialize(drop_off_address),
                            dropoff_ready_dt = item.DesiredDateTimeUtC!.Value.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                            pickup_phone_number = "+1" + pickupLocation.Contact!.PhoneNumber,
                            dropoff_phone_number = "+1" + item.DeliveryContact!.PhoneNumber,
                        }
                    };
                }
            }
            catch
            {
            }
            return item;
        }
        public static OrderDTO SetCreateDeliveryOrderRequest(OrderDTO item, LocationDTO pickupLocation)
        {
            try
            {
                if (item.OrderType == OrderType.Delivery)
                {
                    var locationTimeZone = TZConvert.GetTimeZoneInfo(pickupLocation.TimeZoneId);

                    // The desired UTC time is used as is. Without one, the time is now plus the
                    // summed preparation minutes, with 30 when that sum is 0.
                    DateTime? utcTime = null;
                    if (item.DesiredDateTimeUtC.HasValue)
                    {
                        utcTime = item.DesiredDateTimeUtC.Value;
                    }
                    else
                    {
                        utcTime = DateTime.UtcNow;
                        int preparationTime = item.Items.Sum(x => x.Product?.DateTimeInfo?.PreparationTime ?? 0);
                        preparationTime = preparationTime > 0 ? preparationTime : 30;
                        utcTime = utcTime.Value.AddMinutes(preparationTime);
                        utcTime = utcTime.Value.ToUniversalTime();
                    }

                    var pick_up_address = new { Streets = new[] { pickupLocation.Address!.Address }, pickupLocation.Address.City, pickupLocation.Address.State, pickupLocation.Address.ZipCode, pickupLocation.Address.Country };
                    var drop_off_address = new { Streets = new[] { item.DeliveryAddress!.Address }, item.DeliveryAddress.City, item.DeliveryAddress.State, item.DeliveryAddress.ZipCode, item.DeliveryAddress.Country };

                    // An existing delivery model is reused so that the quote id from its
                    // QuoteResponse carries into the create request.
                    item.UberModel = item.UberModel ?? new OrderDeliveryModel();
                    item.UberModel.CreateDeliveryRequest = new UberCreateDeliveryRequestModel()
                    {
                        pickup_name = pickupLocation.Name,
                        pickup_address = System.Text.Json.JsonSerializer.Serialize(pick_up_address),

                        dropoff_ready_dt = utcTime.Value.AddMinutes(20).ToString("yyyy-MM-ddTHH:mm:ssZ"),
                        dropoff_name = item.DeliveryPerson!.FullName,
                        dropoff_address = System.Text.Json.JsonSerializer.Serialize(drop_off_address),

                        pickup_phone_number = "+1" + pickupLocation.Contact!.PhoneNumber,
                        dropoff_phone_number = "+1" + item.DeliveryContact!.PhoneNumber,


                        quote_id = item.UberModel.QuoteResponse?.id,
                    };
                    item.UberModel.CreateDeliveryRequest.manifest_items = [];
                    foreach (var i in item.Items)
                    {
                        // Quantity is truncated to an integer, and price is the line total in
                        // hundredths, also truncated: 12.345 gives 1234. Weight is fixed. A line
                        // without a product throws, and the manifest keeps only the lines added
                        // before it.
                        item.UberModel.CreateDeliveryRequest.manifest_items.Add(new UberManifestItem()
                        {
                            name = i.Product!.Name,
                            quantity = (int)i.Qty,
                            price = (int)(i.TotalAmt * 100),
                            weight = 1000
                        });
                    }
                }

            }
            catch
            {
            }
            return item;
        }
        public static OrderDTO SetDeliveryBusinessFee(OrderDTO item, BusinessDTO? business)
        {
            try
            {
                // The fee is reset first. It is set only for delivery orders with a business whose
                // customer is flagged outside the delivery area, and every other case leaves 0.
                item.DeliveryAmt = 0m;
                if (item.OrderType == OrderType.Delivery && business is not null)
                {
                    if (item.Customer?.DeliveryOutSideArea == true)
                    {
                        // The tiers are checked from the farthest down. A distance of 12 gets
                        // SurchargeOver10. Distances from 15 up to but not including 25 get
                        // SurchargeOver15. Distances under 10 get no extra surcharge.
                        decimal extraSurcharge = item.Customer.Distance >= 25 ? business.SurchargeOver25 :
                                                item.Customer.Distance >= 15 ? business.SurchargeOver15 :
                                                item.Customer.Distance >= 10 ? business.SurchargeOver10 :
                                                0;

                        // Example: a base fee of 3.00 plus 1.20 per mile over 12 miles gives 3.00
                        // + 14.40, plus the over-10 surcharge.
                        item.DeliveryAmt = business.BaseFee + (business.CostPerMile * item.Customer.Distance) + extraSurcharge;
                    }
                }
            }
            catch
            {
            }

            return item;
        }

        public static string GetOrderColor(OrderDTOMini item, BusinessDTO? business)
        {
            try
            {
                // The custom-time check runs first, so a custom-time delivery scheduled far enough
                // ahead gets the first colour rather than the delivery colour.
                if (item.OrderSpecificationsModel != null && item.OrderSpecificationsModel.SpecificationTimeType == OrderSpecificationTimeType.AtCustomTime)
                {
                    int defaultGapLatterTime = business?.DefaultGapLatterTime ?? 180; // Tiempo por defecto en minutos
                    if (item.DesiredDateTimeUtC.HasValue)
                    {
                        // Verificar si la fecha deseada es más de "defaultGapLatterTime" en el futuro
                        if (item.DesiredDateTimeUtC.Value > DateTime.UtcNow.AddMinutes(defaultGapLatterTime))
                        {
                            return "burlywood";
                        }
                    }
                }
                if (item.OrderType == OrderType.Delivery)
                {
                    return "lightyellow";
                }
            }
            catch
            {
            }
            return "lightblue";
        }
        public static string GetOrderColorByStatus(OrderDTOMini item)
        {
            try
            {
                // Statuses not listed fall through to the same default colour used for Register
                // and Paid.
                switch (item.Status)
                {
                    case OrderStatus.Register:
                        return "#B3E5FC"; // Azul muy pálido
                    case OrderStatus.Paid:
                        return "#B3E5FC"; // Azul muy pálido
                    case OrderStatus.Preparing:
                        return "#D1C4E9"; // Púrpura pálido
                    case OrderStatus.Ready:
                        return "#CE93D8"; // Púrpura medio
                    case OrderStatus.WaitingCashierConfirmation:
                        return "#B2DFDB"; // Teal pálido
                    case OrderStatus.Cash:
                        return "#F0F4C3"; // Amarillo pálido
                    case OrderStatus.Delivered:
                        return "#A5D6A7"; // Verde medio
                    case OrderStatus.Completed:
                        return "#A5D6A7"; // Verde medio
                    case OrderStatus.Rejected:
                        return "#E57373"; // Rojo medio
                    case OrderStatus.Cancel:
                        return "#E57373"; // Rojo medio
                    case OrderStatus.Return:
                        return "#E57373"; // Rojo medio
                    case OrderStatus.Refunded:
                        return "#E57373"; // Rojo medio
                }
            }
            catch
            {
            }
            return "#B3E5FC"; // default



        }

        public static T DeepClone<T>(T obj)
        {
            // The clone is a System.Text.Json round trip, so only members that serializer handles
            // with default options are copied. Object cycles throw, and a null input gives
            // default.
            var json = System.Text.Json.JsonSerializer.Serialize(obj); // Serializar el objeto
            return System.Text.Json.JsonSerializer.Deserialize<T>(json); // Deserializar el objeto clonado
        }

        /// <summary>
        /// Normaliza una URL colapsando "//" repetidos a "/", preservando el "://" del esquema.
        /// </summary>
        /// <param name="url">URL a normalizar.</param>
        /// <returns>URL sin slashes redundantes.</returns>
        public static string NormalizeUrl(string url)
        {
            return Regex.Replace(url, @"(?<!:)/{2,}", "/");
        }
        public static PurchaseOrderDTO UpdatePurchaseOrder(PurchaseOrderDTO item)
        {
            try
            {
                item.TotalAmt = 0;
                item.TaxesAmt = 0;
                item.SubtotalAmt = 0;
                item.DiscountAmt = 0;

                // The subtotal is the sum of each item's UnitCost. Discount stays at zero in this
                // method.
                item.SubtotalAmt = item.Items.Sum(x => x.UnitCost);

                if (item.TaxestToApplied > 0)
                {
                    // Tax applies only to items whose product is loaded and not tax-exempt.
                    item.TaxesAmt = item.Items.Where(x => x.Product?.TaxExcept == false).Sum(x => x.UnitCost) * item.TaxestToApplied / 100;
                }

                item.TotalAmt = item.SubtotalAmt - item.DiscountAmt + item.TaxesAmt;

                // These Math.Round calls use the default midpoint mode, which rounds to even. So
                // 2.345 gives 2.34 here, while UpdateOrder gives 2.35.
                item.TotalAmt = Math.Round(item.TotalAmt, 2);
                item.TaxesAmt = Math.Round(item.TaxesAmt, 2);
                item.SubtotalAmt = Math.Round(item.SubtotalAmt, 2);
                item.DiscountAmt = Math.Round(item.DiscountAmt, 2);
            }
            catch
            {
            }
            return item;
        }
        public static void CleanDirectory(string directoryPrintPath)
        {
            try
            {
                DirectoryInfo directory = new DirectoryInfo(directoryPrintPath);
                if (directory.Exists)
                {
                    // TimeSpan.Days counts whole days, so a file is deleted only when it is at
                    // least 24 hours old by its creation time. Any error ends the loop silently,
                    // and files already deleted stay deleted.
                    foreach (FileInfo file in directory.GetFiles().Where(x => (DateTime.Now - x.CreationTime).Days >= 1))
                    {
                        file.Delete();
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        public static string OtpGenerator()
        {
            // The upper bound is exclusive, so codes range from 0000 to 9999. The D4 format
            // left-pads small values, so 42 becomes "0042".
            return RandomNumberGenerator.GetInt32(0, 10000).ToString("D4");
        }

        public static string RemoveLeftZeros(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return "0";

            // Input is trimmed before the leading zeros are removed. " 0120 " gives "120", and
            // "000" leaves an empty string that the next line turns into "0".
            string result = Regex.Replace(input.Trim(), @"^0+", "");

            return !string.IsNullOrEmpty(result) ? result : "0";
        }
    }
}
