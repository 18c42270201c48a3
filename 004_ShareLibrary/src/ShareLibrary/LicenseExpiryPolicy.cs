/*
 * Turns a license expiration time into a reminder stage: StageFor maps the days left to 15, 3 or
 * grace stage 0, and ShouldNotify compares that stage with the one last stamped for the same
 * expiration date.
 */
using System;

namespace ShareLibrary
{
    public static class LicenseExpiryPolicy
    {
        public const int NoticeDays = 15;
        public const int UrgentDays = 3;
        public const int GraceHours = 72;
        public const int GraceStage = 0;

        public static DateTime? GraceEndUtc(DateTime? expirationUtc)
        {
            return expirationUtc.HasValue ? expirationUtc.Value.AddHours(GraceHours) : (DateTime?)null;
        }

        public static bool IsWithinGrace(DateTime? expirationUtc, DateTime nowUtc)
        {
            return expirationUtc.HasValue
                ? nowUtc >= expirationUtc.Value && nowUtc < GraceEndUtc(expirationUtc).Value
                : false;
        }

        public static bool IsGraceOver(DateTime? expirationUtc, DateTime nowUtc)
        {
            return expirationUtc.HasValue && nowUtc >= GraceEndUtc(expirationUtc).Value;
        }

        public static int? DaysLeft(DateTime? expirationUtc, DateTime nowUtc)
        {
            // Counts calendar days and ignores the time of day: expiry on the 10th at 23:00, seen
            // on the 7th at 01:00, gives 3.
            return expirationUtc.HasValue
                ? (int?)(expirationUtc.Value.Date - nowUtc.Date).TotalDays
                : (int?)null;
        }

        public static int? StageFor(DateTime? expirationUtc, DateTime nowUtc)
        {
            if (!expirationUtc.HasValue) return null;

            int? daysLeft = DaysLeft(expirationUtc, nowUtc);
            if (daysLeft.Value > 0)
            {
                if (daysLeft.Value <= UrgentDays) return UrgentDays;
                if (daysLeft.Value <= NoticeDays) return NoticeDays;
                return null;
            }

            // With no days left, only the 72 hours from the exact expiration time give stage 0;
            // earlier on the expiry day, or after grace, there is no stage.
            return IsWithinGrace(expirationUtc, nowUtc) ? GraceStage : (int?)null;
        }

        public static bool ShouldNotify(int? stage, DateTime? expirationUtc,
                                        DateTime? stampedFor, int? stampedStage)
        {
            if (!stage.HasValue || !expirationUtc.HasValue) return false;
            if (!stampedFor.HasValue || !stampedStage.HasValue ||
                stampedFor.Value.Date != expirationUtc.Value.Date)
                return true;

            // Stages fall as expiry nears, so each smaller stage notifies once per expiration
            // date, and a changed date starts over.
            return stage.Value < stampedStage.Value;
        }
    }
}
