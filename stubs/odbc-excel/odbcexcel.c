/*
 * Stand-in for the Windows "Microsoft Excel Driver (*.xls)": a small ODBC driver for unixODBC
 * that reads an Excel 97-2003 (.xls) workbook through FreeXL.
 *
 * It answers what System.Data.Odbc sends for src/Common/Data/ExcelReader.cs and src/ExcelDB.cs:
 * connect with "Driver={...}; DriverId=790; Dbq=<file>;", then "SELECT * FROM [<sheet>$]".
 * The first row of the sheet gives the column names, the following rows the data. A column whose
 * data cells are all numbers is SQL_DOUBLE, any other column SQL_WVARCHAR; an empty cell is NULL.
 * An unknown file or sheet is an error with a diagnostic record. The wide (W) entry points are
 * exported so that Chinese sheet and column names pass as UTF-16 (SQLWCHAR is 2 bytes here).
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sql.h>
#include <sqlext.h>
#include <sqlucode.h>
#include <freexl.h>

#define KIND_ENV 1
#define KIND_DBC 2
#define KIND_STMT 3

/* One diagnostic record per handle is enough: each call clears it before it starts. */
typedef struct
{
    int kind;
    int hasDiag;
    char state[6];
    char message[512];
} Handle;

typedef struct
{
    Handle h;
} Env;

typedef struct
{
    Handle h;
    const void *xls;
} Dbc;

/* A cell: NULL, a number, or UTF-8 text. */
typedef struct
{
    int isNull;
    int isNumber;
    double number;
    char *text;
} Cell;

typedef struct
{
    char *name;
    SQLSMALLINT sqlType;
    SQLLEN size;
} Column;

typedef struct
{
    Handle h;
    Dbc *dbc;
    int columnCount;
    Column *columns;
    int rowCount;
    Cell *cells;
    int row;          /* current row, -1 before the first fetch */
    int getDataColumn; /* column of the last SQLGetData, for reading text in parts */
    long getDataOffset; /* UTF-16 units (or bytes for SQL_C_CHAR) already returned */
    int getDataDone;
} Stmt;

static void ClearDiag(void *handle)
{
    ((Handle *)handle)->hasDiag = 0;
}

static SQLRETURN SetDiag(void *handle, const char *state, const char *message, SQLRETURN rc)
{
    Handle *h = (Handle *)handle;
    h->hasDiag = 1;
    snprintf(h->state, sizeof(h->state), "%s", state);
    snprintf(h->message, sizeof(h->message), "[odbc-excel] %s", message);
    return rc;
}

/* ---- UTF-8 / UTF-16 ---- */

/* Converts UTF-16 (length in units, or SQL_NTS) to a new NUL-terminated UTF-8 string. */
static char *Utf16ToUtf8(const SQLWCHAR *in, long length)
{
    if (in == NULL)
    {
        return strdup("");
    }
    if (length == SQL_NTS)
    {
        length = 0;
        while (in[length] != 0)
        {
            length++;
        }
    }
    char *out = malloc(length * 3 + 1);
    long o = 0;
    for (long i = 0; i < length; i++)
    {
        unsigned long c = in[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < length && in[i + 1] >= 0xDC00 && in[i + 1] < 0xE000)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + (in[i + 1] - 0xDC00);
            i++;
        }
        if (c < 0x80)
        {
            out[o++] = (char)c;
        }
        else if (c < 0x800)
        {
            out[o++] = (char)(0xC0 | (c >> 6));
            out[o++] = (char)(0x80 | (c & 0x3F));
        }
        else if (c < 0x10000)
        {
            out[o++] = (char)(0xE0 | (c >> 12));
            out[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[o++] = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            out[o++] = (char)(0xF0 | (c >> 18));
            out[o++] = (char)(0x80 | ((c >> 12) & 0x3F));
            out[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[o++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[o] = 0;
    return out;
}

/* Converts UTF-8 to a new UTF-16 array; *units gets its length (without the terminator). */
static SQLWCHAR *Utf8ToUtf16(const char *in, long *units)
{
    long length = (long)strlen(in);
    SQLWCHAR *out = malloc((length * 2 + 1) * sizeof(SQLWCHAR));
    const unsigned char *s = (const unsigned char *)in;
    long o = 0;
    long i = 0;
    while (i < length)
    {
        unsigned long c = s[i];
        int extra = 0;
        if (c >= 0xF0)
        {
            c &= 0x07;
            extra = 3;
        }
        else if (c >= 0xE0)
        {
            c &= 0x0F;
            extra = 2;
        }
        else if (c >= 0xC0)
        {
            c &= 0x1F;
            extra = 1;
        }
        i++;
        while (extra-- > 0 && i < length)
        {
            c = (c << 6) | (s[i++] & 0x3F);
        }
        if (c >= 0x10000)
        {
            c -= 0x10000;
            out[o++] = (SQLWCHAR)(0xD800 + (c >> 10));
            out[o++] = (SQLWCHAR)(0xDC00 + (c & 0x3FF));
        }
        else
        {
            out[o++] = (SQLWCHAR)c;
        }
    }
    out[o] = 0;
    *units = o;
    return out;
}

/* Copies UTF-8 text into a caller's UTF-16 buffer of bufferBytes bytes, NUL-terminated.
   *lengthBytes gets the full length in bytes. Returns 1 when the text was cut. */
static int PutWString(const char *text, SQLPOINTER buffer, long bufferBytes, long *lengthBytes)
{
    long units;
    SQLWCHAR *w = Utf8ToUtf16(text, &units);
    int truncated = 0;
    if (buffer != NULL && bufferBytes >= (long)sizeof(SQLWCHAR))
    {
        long room = bufferBytes / (long)sizeof(SQLWCHAR) - 1;
        long n = units < room ? units : room;
        memcpy(buffer, w, n * sizeof(SQLWCHAR));
        ((SQLWCHAR *)buffer)[n] = 0;
        truncated = n < units;
    }
    else if (units > 0)
    {
        truncated = 1;
    }
    *lengthBytes = units * (long)sizeof(SQLWCHAR);
    free(w);
    return truncated;
}

/* ---- environment and connection ---- */

SQLRETURN SQL_API SQLAllocHandle(SQLSMALLINT HandleType, SQLHANDLE InputHandle, SQLHANDLE *OutputHandle)
{
    if (OutputHandle == NULL)
    {
        return SQL_ERROR;
    }
    switch (HandleType)
    {
    case SQL_HANDLE_ENV:
    {
        Env *env = calloc(1, sizeof(Env));
        env->h.kind = KIND_ENV;
        *OutputHandle = env;
        return SQL_SUCCESS;
    }
    case SQL_HANDLE_DBC:
    {
        Dbc *dbc = calloc(1, sizeof(Dbc));
        dbc->h.kind = KIND_DBC;
        *OutputHandle = dbc;
        return SQL_SUCCESS;
    }
    case SQL_HANDLE_STMT:
    {
        Stmt *stmt = calloc(1, sizeof(Stmt));
        stmt->h.kind = KIND_STMT;
        stmt->dbc = (Dbc *)InputHandle;
        stmt->row = -1;
        *OutputHandle = stmt;
        return SQL_SUCCESS;
    }
    }
    *OutputHandle = SQL_NULL_HANDLE;
    return SetDiag(InputHandle, "HY092", "Handle type not supported", SQL_ERROR);
}

SQLRETURN SQL_API SQLSetEnvAttr(SQLHENV EnvironmentHandle, SQLINTEGER Attribute, SQLPOINTER Value,
                                SQLINTEGER StringLength)
{
    ClearDiag(EnvironmentHandle);
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLSetConnectAttrW(SQLHDBC hdbc, SQLINTEGER fAttribute, SQLPOINTER rgbValue,
                                     SQLINTEGER cbValue)
{
    ClearDiag(hdbc);
    if (fAttribute == SQL_ATTR_LOGIN_TIMEOUT || fAttribute == SQL_ATTR_CONNECTION_TIMEOUT)
    {
        return SQL_SUCCESS;
    }
    return SetDiag(hdbc, "HY092", "Connection attribute not supported", SQL_ERROR);
}

/* Finds key (case-insensitive, spaces around it trimmed) in "k=v; k={v};" and returns a new copy
   of its value with surrounding spaces and braces removed, or NULL. */
static char *ConnectionValue(const char *cs, const char *key)
{
    const char *p = cs;
    while (*p)
    {
        while (*p == ' ' || *p == ';' || *p == '\t')
        {
            p++;
        }
        const char *k = p;
        while (*p && *p != '=' && *p != ';')
        {
            p++;
        }
        const char *kEnd = p;
        while (kEnd > k && (kEnd[-1] == ' ' || kEnd[-1] == '\t'))
        {
            kEnd--;
        }
        if (*p != '=')
        {
            continue;
        }
        p++;
        while (*p == ' ' || *p == '\t')
        {
            p++;
        }
        const char *v = p;
        const char *vEnd;
        if (*p == '{')
        {
            v = ++p;
            while (*p && *p != '}')
            {
                p++;
            }
            vEnd = p;
            if (*p == '}')
            {
                p++;
            }
            while (*p && *p != ';')
            {
                p++;
            }
        }
        else
        {
            while (*p && *p != ';')
            {
                p++;
            }
            vEnd = p;
            while (vEnd > v && (vEnd[-1] == ' ' || vEnd[-1] == '\t'))
            {
                vEnd--;
            }
        }
        if ((size_t)(kEnd - k) == strlen(key) && strncasecmp(k, key, kEnd - k) == 0)
        {
            char *value = malloc(vEnd - v + 1);
            memcpy(value, v, vEnd - v);
            value[vEnd - v] = 0;
            return value;
        }
    }
    return NULL;
}

SQLRETURN SQL_API SQLDriverConnectW(SQLHDBC hdbc, SQLHWND hwnd, SQLWCHAR *szConnStrIn, SQLSMALLINT cbConnStrIn,
                                    SQLWCHAR *szConnStrOut, SQLSMALLINT cbConnStrOutMax,
                                    SQLSMALLINT *pcbConnStrOut, SQLUSMALLINT fDriverCompletion)
{
    Dbc *dbc = (Dbc *)hdbc;
    ClearDiag(dbc);
    char *cs = Utf16ToUtf8(szConnStrIn, cbConnStrIn);
    char *file = ConnectionValue(cs, "DBQ");
    if (file == NULL || file[0] == 0)
    {
        free(cs);
        free(file);
        return SetDiag(dbc, "HY000", "No Dbq= file in the connection string", SQL_ERROR);
    }
    int rc = freexl_open(file, &dbc->xls);
    if (rc != FREEXL_OK)
    {
        char message[400];
        snprintf(message, sizeof(message), "Cannot open the workbook '%s' (FreeXL error %d)", file, rc);
        dbc->xls = NULL;
        free(cs);
        free(file);
        return SetDiag(dbc, "HY000", message, SQL_ERROR);
    }
    if (szConnStrOut != NULL || pcbConnStrOut != NULL)
    {
        long bytes;
        PutWString(cs, szConnStrOut, cbConnStrOutMax * (long)sizeof(SQLWCHAR), &bytes);
        if (pcbConnStrOut != NULL)
        {
            *pcbConnStrOut = (SQLSMALLINT)(bytes / (long)sizeof(SQLWCHAR));
        }
    }
    free(cs);
    free(file);
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLGetInfoW(SQLHDBC hdbc, SQLUSMALLINT fInfoType, SQLPOINTER rgbInfoValue,
                              SQLSMALLINT cbInfoValueMax, SQLSMALLINT *pcbInfoValue)
{
    ClearDiag(hdbc);
    if (fInfoType == SQL_DRIVER_ODBC_VER)
    {
        long bytes;
        int truncated = PutWString("03.00", rgbInfoValue, cbInfoValueMax, &bytes);
        if (pcbInfoValue != NULL)
        {
            *pcbInfoValue = (SQLSMALLINT)bytes;
        }
        return truncated ? SetDiag(hdbc, "01004", "String data, right truncated", SQL_SUCCESS_WITH_INFO)
                         : SQL_SUCCESS;
    }
    return SetDiag(hdbc, "HY096", "Information type not supported", SQL_ERROR);
}

SQLRETURN SQL_API SQLDisconnect(SQLHDBC ConnectionHandle)
{
    Dbc *dbc = (Dbc *)ConnectionHandle;
    ClearDiag(dbc);
    if (dbc->xls != NULL)
    {
        freexl_close(dbc->xls);
        dbc->xls = NULL;
    }
    return SQL_SUCCESS;
}

/* ---- statements ---- */

static void CloseCursor(Stmt *stmt)
{
    for (int i = 0; i < stmt->columnCount * stmt->rowCount; i++)
    {
        free(stmt->cells[i].text);
    }
    for (int i = 0; i < stmt->columnCount; i++)
    {
        free(stmt->columns[i].name);
    }
    free(stmt->cells);
    free(stmt->columns);
    stmt->cells = NULL;
    stmt->columns = NULL;
    stmt->columnCount = 0;
    stmt->rowCount = 0;
    stmt->row = -1;
}

SQLRETURN SQL_API SQLSetStmtAttrW(SQLHSTMT hstmt, SQLINTEGER fAttribute, SQLPOINTER rgbValue, SQLINTEGER cbValueMax)
{
    ClearDiag(hstmt);
    if (fAttribute == SQL_ATTR_QUERY_TIMEOUT)
    {
        return SQL_SUCCESS;
    }
    return SetDiag(hstmt, "HY092", "Statement attribute not supported", SQL_ERROR);
}

/* Formats a number as Excel shows it by default: integers without a decimal part. */
static char *NumberText(double value)
{
    char buffer[64];
    if (value == (double)(long long)value && value > -1e15 && value < 1e15)
    {
        snprintf(buffer, sizeof(buffer), "%lld", (long long)value);
    }
    else
    {
        snprintf(buffer, sizeof(buffer), "%.15g", value);
    }
    return strdup(buffer);
}

/* Reads one cell as NULL, a number or text (dates and times stay as FreeXL's text). */
static void ReadCell(const void *xls, unsigned int row, unsigned short column, Cell *cell)
{
    FreeXL_CellValue value;
    memset(cell, 0, sizeof(Cell));
    cell->isNull = 1;
    if (freexl_get_cell_value(xls, row, column, &value) != FREEXL_OK)
    {
        return;
    }
    switch (value.type)
    {
    case FREEXL_CELL_INT:
        cell->isNull = 0;
        cell->isNumber = 1;
        cell->number = value.value.int_value;
        break;
    case FREEXL_CELL_DOUBLE:
        cell->isNull = 0;
        cell->isNumber = 1;
        cell->number = value.value.double_value;
        break;
    case FREEXL_CELL_TEXT:
    case FREEXL_CELL_SST_TEXT:
    case FREEXL_CELL_DATE:
    case FREEXL_CELL_DATETIME:
    case FREEXL_CELL_TIME:
        if (value.value.text_value != NULL && value.value.text_value[0] != 0)
        {
            cell->isNull = 0;
            cell->text = strdup(value.value.text_value);
        }
        break;
    }
}

/* Takes the sheet name out of "SELECT * FROM [name$]"; "]]" inside the brackets stands for "]". */
static char *SheetFromQuery(const char *sql)
{
    const char *p = sql;
    while (*p == ' ' || *p == '\t' || *p == '\r' || *p == '\n')
    {
        p++;
    }
    if (strncasecmp(p, "SELECT", 6) != 0)
    {
        return NULL;
    }
    const char *from = NULL;
    for (const char *q = p; *q; q++)
    {
        if (strncasecmp(q, "FROM", 4) == 0)
        {
            from = q + 4;
            break;
        }
    }
    if (from == NULL)
    {
        return NULL;
    }
    while (*from == ' ' || *from == '\t')
    {
        from++;
    }
    if (*from != '[')
    {
        return NULL;
    }
    from++;
    char *name = malloc(strlen(from) + 1);
    int n = 0;
    while (*from)
    {
        if (*from == ']')
        {
            if (from[1] == ']')
            {
                name[n++] = ']';
                from += 2;
                continue;
            }
            break;
        }
        name[n++] = *from++;
    }
    if (*from != ']')
    {
        free(name);
        return NULL;
    }
    if (n > 0 && name[n - 1] == '$')
    {
        n--;
    }
    name[n] = 0;
    return name;
}

SQLRETURN SQL_API SQLExecDirectW(SQLHSTMT hstmt, SQLWCHAR *szSqlStr, SQLINTEGER cbSqlStr)
{
    Stmt *stmt = (Stmt *)hstmt;
    ClearDiag(stmt);
    CloseCursor(stmt);
    const void *xls = stmt->dbc->xls;
    if (xls == NULL)
    {
        return SetDiag(stmt, "08003", "Connection not open", SQL_ERROR);
    }
    char *sql = Utf16ToUtf8(szSqlStr, cbSqlStr);
    char *sheet = SheetFromQuery(sql);
    free(sql);
    if (sheet == NULL)
    {
        return SetDiag(stmt, "42000", "Only SELECT * FROM [sheet$] is understood", SQL_ERROR);
    }

    unsigned int sheetCount = 0;
    freexl_get_info(xls, FREEXL_BIFF_SHEET_COUNT, &sheetCount);
    int found = -1;
    for (unsigned int i = 0; i < sheetCount && found < 0; i++)
    {
        const char *name = NULL;
        if (freexl_get_worksheet_name(xls, (unsigned short)i, &name) == FREEXL_OK && name != NULL
            && strcmp(name, sheet) == 0)
        {
            found = (int)i;
        }
    }
    unsigned int rows = 0;
    unsigned short columns = 0;
    if (found < 0 || freexl_select_active_worksheet(xls, (unsigned short)found) != FREEXL_OK
        || freexl_worksheet_dimensions(xls, &rows, &columns) != FREEXL_OK)
    {
        char message[400];
        snprintf(message, sizeof(message), "The sheet '%s$' does not exist in the workbook", sheet);
        free(sheet);
        return SetDiag(stmt, "42S02", message, SQL_ERROR);
    }
    free(sheet);

    /* Row 0 names the columns; an empty header cell gets the name F<n>, as Excel's driver does. */
    stmt->columnCount = columns;
    stmt->rowCount = rows > 0 ? (int)rows - 1 : 0;
    stmt->columns = calloc(columns > 0 ? columns : 1, sizeof(Column));
    stmt->cells = calloc((size_t)(columns > 0 ? columns : 1) * (stmt->rowCount > 0 ? stmt->rowCount : 1), sizeof(Cell));
    for (int c = 0; c < columns; c++)
    {
        Cell header;
        ReadCell(xls, 0, (unsigned short)c, &header);
        if (header.isNull)
        {
            char buffer[16];
            snprintf(buffer, sizeof(buffer), "F%d", c + 1);
            stmt->columns[c].name = strdup(buffer);
        }
        else
        {
            stmt->columns[c].name = header.isNumber ? NumberText(header.number) : header.text;
        }

        int allNumbers = 1;
        int anyValue = 0;
        for (int r = 0; r < stmt->rowCount; r++)
        {
            Cell *cell = &stmt->cells[r * columns + c];
            ReadCell(xls, (unsigned int)r + 1, (unsigned short)c, cell);
            if (!cell->isNull)
            {
                anyValue = 1;
                if (!cell->isNumber)
                {
                    allNumbers = 0;
                }
            }
        }
        /* A number column stays numeric; in a text column numbers become their text. */
        stmt->columns[c].sqlType = anyValue && allNumbers ? SQL_DOUBLE : SQL_WVARCHAR;
        stmt->columns[c].size = stmt->columns[c].sqlType == SQL_DOUBLE ? 15 : 255;
        for (int r = 0; r < stmt->rowCount; r++)
        {
            Cell *cell = &stmt->cells[r * columns + c];
            if (stmt->columns[c].sqlType == SQL_WVARCHAR && !cell->isNull)
            {
                if (cell->isNumber)
                {
                    cell->text = NumberText(cell->number);
                    cell->isNumber = 0;
                }
                long units;
                free(Utf8ToUtf16(cell->text, &units));
                if (units > stmt->columns[c].size)
                {
                    stmt->columns[c].size = units;
                }
            }
        }
    }
    stmt->row = -1;
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLRowCount(SQLHSTMT StatementHandle, SQLLEN *RowCount)
{
    ClearDiag(StatementHandle);
    if (RowCount != NULL)
    {
        *RowCount = -1;
    }
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLNumResultCols(SQLHSTMT StatementHandle, SQLSMALLINT *ColumnCount)
{
    Stmt *stmt = (Stmt *)StatementHandle;
    ClearDiag(stmt);
    if (ColumnCount != NULL)
    {
        *ColumnCount = (SQLSMALLINT)stmt->columnCount;
    }
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLColAttributeW(SQLHSTMT hstmt, SQLUSMALLINT iCol, SQLUSMALLINT iField, SQLPOINTER pCharAttr,
                                   SQLSMALLINT cbCharAttrMax, SQLSMALLINT *pcbCharAttr, SQLLEN *pNumAttr)
{
    Stmt *stmt = (Stmt *)hstmt;
    ClearDiag(stmt);
    if (iCol < 1 || iCol > stmt->columnCount)
    {
        return SetDiag(stmt, "07009", "Invalid descriptor index", SQL_ERROR);
    }
    Column *column = &stmt->columns[iCol - 1];
    int isDouble = column->sqlType == SQL_DOUBLE;
    SQLLEN number;
    switch (iField)
    {
    case SQL_DESC_NAME:
    case SQL_COLUMN_NAME:
    case SQL_DESC_LABEL:
    {
        long bytes;
        int truncated = PutWString(column->name, pCharAttr, cbCharAttrMax, &bytes);
        if (pcbCharAttr != NULL)
        {
            *pcbCharAttr = (SQLSMALLINT)bytes;
        }
        return truncated ? SetDiag(stmt, "01004", "String data, right truncated", SQL_SUCCESS_WITH_INFO)
                         : SQL_SUCCESS;
    }
    case SQL_DESC_CONCISE_TYPE:
    case SQL_DESC_TYPE:
        number = column->sqlType;
        break;
    case SQL_DESC_OCTET_LENGTH:
        number = isDouble ? (SQLLEN)sizeof(double) : column->size * (SQLLEN)sizeof(SQLWCHAR);
        break;
    case SQL_COLUMN_PRECISION:
    case SQL_DESC_PRECISION:
    case SQL_COLUMN_LENGTH:
    case SQL_DESC_LENGTH:
        number = column->size;
        break;
    case SQL_COLUMN_SCALE:
    case SQL_DESC_SCALE:
        number = 0;
        break;
    case SQL_DESC_NULLABLE:
        number = SQL_NULLABLE;
        break;
    case SQL_DESC_UNSIGNED:
        number = isDouble ? SQL_FALSE : SQL_TRUE;
        break;
    case SQL_DESC_UPDATABLE:
        number = SQL_ATTR_READONLY;
        break;
    case SQL_DESC_AUTO_UNIQUE_VALUE:
        number = SQL_FALSE;
        break;
    default:
        return SetDiag(stmt, "HY091", "Column attribute not supported", SQL_ERROR);
    }
    if (pNumAttr != NULL)
    {
        *pNumAttr = number;
    }
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLFetch(SQLHSTMT StatementHandle)
{
    Stmt *stmt = (Stmt *)StatementHandle;
    ClearDiag(stmt);
    if (stmt->columns == NULL)
    {
        return SetDiag(stmt, "24000", "Invalid cursor state", SQL_ERROR);
    }
    stmt->getDataColumn = 0;
    if (stmt->row + 1 >= stmt->rowCount)
    {
        stmt->row = stmt->rowCount;
        return SQL_NO_DATA;
    }
    stmt->row++;
    return SQL_SUCCESS;
}

/* Returns text in parts: each call continues where the last one on the same column stopped. */
static SQLRETURN GetText(Stmt *stmt, const char *text, int wide, SQLPOINTER TargetValue, SQLLEN BufferLength,
                         SQLLEN *StrLen_or_Ind)
{
    long unitSize = wide ? (long)sizeof(SQLWCHAR) : 1;
    long units;
    void *data;
    if (wide)
    {
        data = Utf8ToUtf16(text, &units);
    }
    else
    {
        data = strdup(text);
        units = (long)strlen(text);
    }
    long offset = stmt->getDataOffset;
    long remaining = units - offset;
    long room = BufferLength / unitSize - 1;
    long n = 0;
    if (TargetValue != NULL && room >= 0)
    {
        n = remaining < room ? remaining : room;
        memcpy(TargetValue, (char *)data + offset * unitSize, n * unitSize);
        memset((char *)TargetValue + n * unitSize, 0, unitSize);
    }
    free(data);
    if (StrLen_or_Ind != NULL)
    {
        *StrLen_or_Ind = remaining * unitSize;
    }
    stmt->getDataOffset = offset + n;
    if (n < remaining)
    {
        return SetDiag(stmt, "01004", "String data, right truncated", SQL_SUCCESS_WITH_INFO);
    }
    stmt->getDataDone = 1;
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLGetData(SQLHSTMT StatementHandle, SQLUSMALLINT ColumnNumber, SQLSMALLINT TargetType,
                             SQLPOINTER TargetValue, SQLLEN BufferLength, SQLLEN *StrLen_or_Ind)
{
    Stmt *stmt = (Stmt *)StatementHandle;
    ClearDiag(stmt);
    if (stmt->row < 0 || stmt->row >= stmt->rowCount)
    {
        return SetDiag(stmt, "24000", "Invalid cursor state", SQL_ERROR);
    }
    if (ColumnNumber < 1 || ColumnNumber > stmt->columnCount)
    {
        return SetDiag(stmt, "07009", "Invalid descriptor index", SQL_ERROR);
    }
    if (stmt->getDataColumn != ColumnNumber)
    {
        stmt->getDataColumn = ColumnNumber;
        stmt->getDataOffset = 0;
        stmt->getDataDone = 0;
    }
    else if (stmt->getDataDone)
    {
        return SQL_NO_DATA;
    }
    Cell *cell = &stmt->cells[stmt->row * stmt->columnCount + (ColumnNumber - 1)];
    if (cell->isNull)
    {
        if (StrLen_or_Ind == NULL)
        {
            return SetDiag(stmt, "22002", "Indicator variable required but not supplied", SQL_ERROR);
        }
        *StrLen_or_Ind = SQL_NULL_DATA;
        stmt->getDataDone = 1;
        return SQL_SUCCESS;
    }
    if (TargetType == SQL_C_DEFAULT)
    {
        TargetType = cell->isNumber ? SQL_C_DOUBLE : SQL_C_WCHAR;
    }
    if (TargetType == SQL_C_WCHAR || TargetType == SQL_C_CHAR)
    {
        char *text = cell->isNumber ? NumberText(cell->number) : strdup(cell->text);
        SQLRETURN rc = GetText(stmt, text, TargetType == SQL_C_WCHAR, TargetValue, BufferLength, StrLen_or_Ind);
        free(text);
        return rc;
    }

    double value;
    if (cell->isNumber)
    {
        value = cell->number;
    }
    else
    {
        char *end;
        value = strtod(cell->text, &end);
        if (end == cell->text || *end != 0)
        {
            return SetDiag(stmt, "22018", "Invalid character value for cast specification", SQL_ERROR);
        }
    }
    SQLLEN size;
    switch (TargetType)
    {
    case SQL_C_DOUBLE:
        *(SQLDOUBLE *)TargetValue = value;
        size = sizeof(SQLDOUBLE);
        break;
    case SQL_C_FLOAT:
        *(SQLREAL *)TargetValue = (SQLREAL)value;
        size = sizeof(SQLREAL);
        break;
    case SQL_C_SLONG:
    case SQL_C_LONG:
        *(SQLINTEGER *)TargetValue = (SQLINTEGER)value;
        size = sizeof(SQLINTEGER);
        break;
    case SQL_C_SSHORT:
    case SQL_C_SHORT:
        *(SQLSMALLINT *)TargetValue = (SQLSMALLINT)value;
        size = sizeof(SQLSMALLINT);
        break;
    case SQL_C_SBIGINT:
        *(SQLBIGINT *)TargetValue = (SQLBIGINT)value;
        size = sizeof(SQLBIGINT);
        break;
    default:
        return SetDiag(stmt, "HY003", "Program type out of range", SQL_ERROR);
    }
    if (StrLen_or_Ind != NULL)
    {
        *StrLen_or_Ind = size;
    }
    stmt->getDataDone = 1;
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLMoreResults(SQLHSTMT hstmt)
{
    ClearDiag(hstmt);
    return SQL_NO_DATA;
}

SQLRETURN SQL_API SQLFreeStmt(SQLHSTMT StatementHandle, SQLUSMALLINT Option)
{
    Stmt *stmt = (Stmt *)StatementHandle;
    ClearDiag(stmt);
    if (Option == SQL_CLOSE)
    {
        CloseCursor(stmt);
    }
    else if (Option == SQL_DROP)
    {
        CloseCursor(stmt);
        free(stmt);
    }
    return SQL_SUCCESS;
}

SQLRETURN SQL_API SQLFreeHandle(SQLSMALLINT HandleType, SQLHANDLE Handle)
{
    if (HandleType == SQL_HANDLE_STMT)
    {
        CloseCursor((Stmt *)Handle);
    }
    else if (HandleType == SQL_HANDLE_DBC && ((Dbc *)Handle)->xls != NULL)
    {
        freexl_close(((Dbc *)Handle)->xls);
    }
    free(Handle);
    return SQL_SUCCESS;
}

/* ---- diagnostics ---- */

SQLRETURN SQL_API SQLGetDiagRecW(SQLSMALLINT fHandleType, SQLHANDLE handle, SQLSMALLINT iRecord, SQLWCHAR *szSqlState,
                                 SQLINTEGER *pfNativeError, SQLWCHAR *szErrorMsg, SQLSMALLINT cbErrorMsgMax,
                                 SQLSMALLINT *pcbErrorMsg)
{
    Handle *h = (Handle *)handle;
    if (h == NULL)
    {
        return SQL_INVALID_HANDLE;
    }
    if (iRecord != 1 || !h->hasDiag)
    {
        return SQL_NO_DATA;
    }
    long bytes;
    if (szSqlState != NULL)
    {
        PutWString(h->state, szSqlState, 6 * (long)sizeof(SQLWCHAR), &bytes);
    }
    if (pfNativeError != NULL)
    {
        *pfNativeError = 0;
    }
    /* cbErrorMsgMax counts characters here. */
    int truncated = PutWString(h->message, szErrorMsg, cbErrorMsgMax * (long)sizeof(SQLWCHAR), &bytes);
    if (pcbErrorMsg != NULL)
    {
        *pcbErrorMsg = (SQLSMALLINT)(bytes / (long)sizeof(SQLWCHAR));
    }
    return truncated ? SQL_SUCCESS_WITH_INFO : SQL_SUCCESS;
}

SQLRETURN SQL_API SQLGetDiagFieldW(SQLSMALLINT fHandleType, SQLHANDLE handle, SQLSMALLINT iRecord,
                                   SQLSMALLINT fDiagField, SQLPOINTER rgbDiagInfo, SQLSMALLINT cbDiagInfoMax,
                                   SQLSMALLINT *pcbDiagInfo)
{
    Handle *h = (Handle *)handle;
    if (h == NULL)
    {
        return SQL_INVALID_HANDLE;
    }
    if (iRecord == 0)
    {
        if (fDiagField == SQL_DIAG_NUMBER)
        {
            *(SQLINTEGER *)rgbDiagInfo = h->hasDiag ? 1 : 0;
            return SQL_SUCCESS;
        }
        if (fDiagField == SQL_DIAG_RETURNCODE)
        {
            *(SQLRETURN *)rgbDiagInfo = h->hasDiag ? SQL_ERROR : SQL_SUCCESS;
            return SQL_SUCCESS;
        }
        return SQL_ERROR;
    }
    if (iRecord != 1 || !h->hasDiag)
    {
        return SQL_NO_DATA;
    }
    const char *text;
    switch (fDiagField)
    {
    case SQL_DIAG_SQLSTATE:
        text = h->state;
        break;
    case SQL_DIAG_MESSAGE_TEXT:
        text = h->message;
        break;
    case SQL_DIAG_CLASS_ORIGIN:
    case SQL_DIAG_SUBCLASS_ORIGIN:
        text = "ODBC 3.0";
        break;
    case SQL_DIAG_CONNECTION_NAME:
    case SQL_DIAG_SERVER_NAME:
        text = "";
        break;
    case SQL_DIAG_NATIVE:
        *(SQLINTEGER *)rgbDiagInfo = 0;
        return SQL_SUCCESS;
    default:
        return SQL_ERROR;
    }
    long bytes;
    int truncated = PutWString(text, rgbDiagInfo, cbDiagInfoMax, &bytes);
    if (pcbDiagInfo != NULL)
    {
        *pcbDiagInfo = (SQLSMALLINT)bytes;
    }
    return truncated ? SQL_SUCCESS_WITH_INFO : SQL_SUCCESS;
}
