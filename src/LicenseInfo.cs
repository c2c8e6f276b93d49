/*
 * Holds one licence record and builds it from a serialized licence string. Deserialize hands the
 * text to LicenseParser, parses the three dates with the shared date format under en-US culture,
 * then settles Status from the parsed status value. Empty input, an unrecognised status or any
 * exception all fall back to the unlicensed record from CreateDefault. The computed members
 * DaysLeft, TotalDays, IsTrial and Type read the stored dates and status, so they follow whatever
 * values were set last.
 */
using System;
using System.Globalization;

internal class LicenseInfo
{
    private string _key;

    private int _number;

    private int _id;

    private string _name;

    private string _email;

    private string _product;

    private DateTime _startDate;

    private DateTime _activationDate;

    private DateTime _expiryDate;

    private string _machine;

    private string _version;

    private string _note;

    private string _status;

    /// <summary>
    /// Every path returns a non-null record: either the filled-in result or the unlicensed default,
    /// so callers need no null check.
    /// </summary>
    internal static LicenseInfo Deserialize(string p)
    {
        if (string.IsNullOrEmpty(p))
        {
            return CreateDefault();
        }
        try
        {
            var data = LicenseParser.Parse(p);
            LicenseInfo result = new LicenseInfo
            {
                Id = data.Id,
                Key = data.Key,
                Name = data.Name,
                Email = data.Email,
                Product = data.Product,
                Version = data.Version,
                Machine = data.Machine,
                ExpiryDate = DateTime.ParseExact(data.ExpiryDate, LicenseConstants.DateFormat, CultureInfo.CreateSpecificCulture("en-US")),
                StartDate = DateTime.ParseExact(data.StartDate, LicenseConstants.DateFormat, CultureInfo.CreateSpecificCulture("en-US")),
                ActivationDate = DateTime.ParseExact(data.ActivationDate, LicenseConstants.DateFormat, CultureInfo.CreateSpecificCulture("en-US")),
                Note = data.Note
            };
            // Expired-trial, licensed, blocked and revoked statuses are kept as stored, but a
            // trial status is re-checked against today's date.
            string status = data.Status;
            if (status == LicenseConstants.StatusTrialExpired || status == LicenseConstants.StatusLicensed)
            {
                result.Status = status;
            }
            else if (status == LicenseConstants.StatusTrial)
            {
                // DaysLeft reads ExpiryDate, which the initializer above has already set. For
                // example, an expiry falling on today's date gives 0 days, so the trial is
                // reported as expired.
                if (result.DaysLeft <= 0)
                {
                    result.Status = LicenseConstants.StatusTrialExpired;
                }
                else
                {
                    result.Status = LicenseConstants.StatusTrial;
                }
            }
            else if (status == LicenseConstants.StatusBlocked || status == LicenseConstants.StatusRevoked)
            {
                result.Status = status;
            }
            else
            {
                // An unrecognised status string discards the whole parsed record, not just the
                // status.
                return CreateDefault();
            }
            return result;
        }
        catch
        {
            // This also catches the FormatException from ParseExact when a date string does not
            // match the expected format, so a bad date yields the default record too.
            return CreateDefault();
        }
    }

    /// <summary>
    /// Only Status is set here. String fields stay null, numbers stay 0 and dates stay
    /// DateTime.MinValue, so DaysLeft on this record is a large negative number.
    /// </summary>
    internal static LicenseInfo CreateDefault()
    {
        return new LicenseInfo
        {
            Status = LicenseConstants.StatusUnlicensed
        };
    }

    internal string Key
    {
        get
        {
            return _key;
        }
        set
        {
            _key = value;
        }
    }

    internal int Number
    {
        get
        {
            return _number;
        }
        set
        {
            _number = value;
        }
    }

    internal int Id
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }

    internal string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
        }
    }

    internal string Email
    {
        get
        {
            return _email;
        }
        set
        {
            _email = value;
        }
    }

    internal string Product
    {
        get
        {
            return _product;
        }
        set
        {
            _product = value;
        }
    }

    internal DateTime StartDate
    {
        get
        {
            return _startDate;
        }
        set
        {
            _startDate = value;
        }
    }

    internal DateTime ActivationDate
    {
        get
        {
            return _activationDate;
        }
        set
        {
            _activationDate = value;
        }
    }

    internal DateTime ExpiryDate
    {
        get
        {
            return _expiryDate;
        }
        set
        {
            _expiryDate = value;
        }
    }

    internal string Machine
    {
        get
        {
            return _machine;
        }
        set
        {
            _machine = value;
        }
    }

    internal string Version
    {
        get
        {
            return _version;
        }
        set
        {
            _version = value;
        }
    }

    internal string Note
    {
        get
        {
            return _note;
        }
        set
        {
            _note = value;
        }
    }

    internal string Status
    {
        get
        {
            return _status;
        }
        set
        {
            _status = value;
        }
    }

    /// <summary>
    /// True for both the running and the expired trial states, so an expired trial still counts as
    /// a trial.
    /// </summary>
    internal bool IsTrial
    {
        get
        {
            if (Status == LicenseConstants.StatusTrialExpired)
            {
                return true;
            }
            if (Status == LicenseConstants.StatusTrial)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Measured from midnight of the local current day, and the cast truncates toward zero. An
    /// expiry 36 hours past today's midnight gives 1.5, which becomes 1. A date already past gives
    /// a negative count.
    /// </summary>
    internal int DaysLeft => (int)(ExpiryDate - DateTime.Now.Date).TotalDays;

    /// <summary>
    /// Whole days from start to expiry, truncated toward zero. A start 30.9 days before expiry
    /// gives 30.
    /// </summary>
    internal int TotalDays => (int)(ExpiryDate - StartDate).TotalDays;

    /// <summary>
    /// "Trial" for a trial licence, expired or not; empty otherwise.
    /// </summary>
    internal string Type => IsTrial ? "Trial" : string.Empty;

    /// <summary>
    /// Device counts; the licence record carries none, so they stay 0 unless set.
    /// </summary>
    internal int UsedDevices { get; set; }

    internal int MaxDevices { get; set; }

    public LicenseInfo()
    {
    }
}
