/*
 * Enumerations for tag text encodings, content operation results, BPM and recording-year bounds,
 * and tag field identifiers.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;
using Microsoft.VisualC;
using DDJUtility;
using DDJSound;
using DDJString;
namespace DDJContents {
    /// <summary>
    /// Values 0 to 3 run contiguously for the four named text encodings, while TFCC_USER sits apart
    /// at 0xff.
    /// </summary>
    public enum TagFrameCharCode {
        TFCC_LATIN1		= 0,
        TFCC_UTF16		= 1,
        TFCC_UFT16BE	= 2,
        TFCC_UTF8		= 3,
        TFCC_USER		= 0xff
    }
    public enum ContentTypeErrorEnum {
        /// <summary>
        /// CTE_NONE at -1 stays distinct from CTE_SUCCESS at 0, and CTE_EXCEPTION at 99 lies
        /// outside the contiguous error codes 1 to 12.
        /// </summary>
        CTE_NONE					=	-1,
        CTE_SUCCESS					=	0,
        CTE_FILE_EXISTS				=	1,
        CTE_FILE_OPEN				=	2,
        CTE_NULL_DATA				=	3,
        CTE_INVALID_BUFFER			=	4,
        CTE_INVALID_EXTENTION		=	5,
        CTE_NOSUPORTED_MEDIA		=	6,
        CTE_INVALID_FREQUENCY		=	7,
        CTE_INVALID_BITRATE			=	8,
        CTE_INVALID_CHANEL			=	9,
        CTE_INVALID_BITDEPTH		=	10,
        CTE_AENCORD					=	11,
        CTE_BLANK_TAG				=	12,
        CTE_EXCEPTION				=	99
    }
    public enum	BPMEnum {
        /// <summary>
        /// BPM_INVALID at -1 falls below the BPM_MIN to BPM_MAX range.
        /// </summary>
        BPM_INVALID					=	-1,
        BPM_MIN						=	6000,
        BPM_MAX						=	59999
    }
    public enum RecYearEnum {
        RY_INVALID					=	-1,
        /// <summary>
        /// RY_LEN is a digit count, not a year; both bounds, 1901 and 2100, have four digits.
        /// </summary>
        RY_LEN						=	4,
        RY_MIN						=	1901,
        RY_MAX						=	2100
    }
    public enum TagValue {
        /// <summary>
        /// TAG_NONE at 0 precedes field identifiers numbered contiguously from 1 to 24.
        /// </summary>
        TAG_NONE			=	0,
        TAG_TITLE			=	1,
        TAG_ARTIST			=	2,
        TAG_ALBUM			=	3,
        TAG_GENRE			=	4,
        TAG_YEAR			=	5,
        TAG_RECYEAR			=	6,
        TAG_BPM				=	7,
        TAG_TRACK			=	8,
        TAG_COMMENT			=	9,
        TAG_AENC			=	10,
        TAG_EXTEND			=	11,
        TAG_TLEN			=	12,
        TAG_VERINFO			=	13,
        TAG_DURATION		=	14,
        TAG_A1TIME			=	15,
        TAG_A2TIME			=	16,
        TAG_B1TIME			=	17,
        TAG_B2TIME			=	18,
        TAG_CUETIME			=	19,
        TAG_PBPMA1			=	20,
        TAG_PBPMA2			=	21,
        TAG_SETUPINFO		=	22,
        TAG_PICTURE			=	23,
        TAG_MARK			=	24
    }
}
