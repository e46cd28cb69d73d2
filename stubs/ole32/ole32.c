/* Office stand-in for OfficeTool under Mono: a plain replacement for ole32's CoCreateInstance.
   Mono activates COM classes through it; the Word, Excel and PowerPoint classes get objects whose
   vtables follow the interfaces in stubs/Office, and ExportAsFixedFormat hands the conversion to
   LibreOffice (soffice --headless --convert-to pdf). Built by stubs/Office/Office.csproj. */
#include <iconv.h>
#include <stdlib.h>
#include <string.h>
#include <sys/wait.h>
#include <unistd.h>

typedef int HRESULT;
typedef unsigned short WCHAR;
typedef struct Obj { void **vt; struct Obj *next; char *path; } Obj;

static HRESULT QueryInterface(Obj *self, void *iid, Obj **out) { *out = self; return 0; }
static unsigned AddRef(Obj *self) { return 1; }
static unsigned Release(Obj *self) { return 1; }
static HRESULT Ok(Obj *self) { return 0; }
static HRESULT Next(Obj *self, Obj **out) { *out = self->next; return 0; }

/* A BSTR is UTF-16 text, ended by a zero; paths are handed on as UTF-8. */
static char *Utf8(const WCHAR *text)
{
    size_t len = 0;
    while (text[len]) len++;
    size_t inLeft = len * 2, outLeft = len * 3 + 1;
    char *in = (char *)text, *result = calloc(outLeft, 1), *out = result;
    iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
    iconv(cd, &in, &inLeft, &out, &outLeft);
    iconv_close(cd);
    return result;
}

static HRESULT Open(Obj *self, const WCHAR *fileName, Obj **out)
{
    Obj *document = malloc(sizeof *document);
    *document = *self->next;
    document->path = Utf8(fileName);
    *out = document;
    return 0;
}

static HRESULT OpenPresentation(Obj *self, const WCHAR *fileName, int readOnly, int untitled, int withWindow, Obj **out)
{
    return Open(self, fileName, out);
}

/* Converts in a fresh folder with a profile of its own, then moves the PDF to the path asked for. */
static HRESULT Export(Obj *self, const WCHAR *outputFileName)
{
    char folder[] = "/tmp/ole32-XXXXXX";
    char *output = Utf8(outputFileName);
    int status = -1;
    pid_t pid = mkdtemp(folder) ? fork() : -1;
    if (pid == 0)
    {
        execlp("sh", "sh", "-c",
            "soffice --headless \"-env:UserInstallation=file://$1/profile\" --convert-to pdf --outdir \"$1\" \"$2\""
            " >/dev/null 2>&1; mv \"$1\"/*.pdf \"$3\" 2>/dev/null; r=$?; rm -rf \"$1\"; exit $r",
            "sh", folder, self->path, output, (char *)NULL);
        _exit(127);
    }
    if (pid > 0)
        waitpid(pid, &status, 0);
    free(output);
    return status == 0 ? 0 : (HRESULT)0x80004005; /* E_FAIL */
}

static HRESULT ExportWorkbook(Obj *self, int type, const WCHAR *fileName) { return Export(self, fileName); }

static void *wordAppVt[] = { QueryInterface, AddRef, Release, Next, Ok };
static void *wordDocumentsVt[] = { QueryInterface, AddRef, Release, Open };
static void *wordDocumentVt[] = { QueryInterface, AddRef, Release, Export, Ok };
static void *excelAppVt[] = { QueryInterface, AddRef, Release, Ok, Ok, Ok, Next, Ok };
static void *excelWorkbooksVt[] = { QueryInterface, AddRef, Release, Open };
static void *excelWorkbookVt[] = { QueryInterface, AddRef, Release, ExportWorkbook, Ok };
static void *powerPointAppVt[] = { QueryInterface, AddRef, Release, Next, Ok };
static void *powerPointPresentationsVt[] = { QueryInterface, AddRef, Release, OpenPresentation };
static void *powerPointPresentationVt[] = { QueryInterface, AddRef, Release, Export, Ok };

static Obj wordDocument = { wordDocumentVt }, wordDocuments = { wordDocumentsVt, &wordDocument };
static Obj excelWorkbook = { excelWorkbookVt }, excelWorkbooks = { excelWorkbooksVt, &excelWorkbook };
static Obj powerPointPresentation = { powerPointPresentationVt };
static Obj powerPointPresentations = { powerPointPresentationsVt, &powerPointPresentation };

static const struct { unsigned char clsid[16]; Obj app; } classes[] = {
    { { 0xFF, 0x09, 0x02, 0, 0, 0, 0, 0, 0xC0, 0, 0, 0, 0, 0, 0, 0x46 }, { wordAppVt, &wordDocuments } },
    { { 0x00, 0x45, 0x02, 0, 0, 0, 0, 0, 0xC0, 0, 0, 0, 0, 0, 0, 0x46 }, { excelAppVt, &excelWorkbooks } },
    { { 0x41, 0x34, 0x49, 0x91, 0x91, 0x5A, 0xCF, 0x11, 0x87, 0, 0, 0xAA, 0, 0x60, 0x26, 0x3B },
        { powerPointAppVt, &powerPointPresentations } },
};

HRESULT CoCreateInstance(const void *clsid, void *outer, unsigned context, const void *iid, const Obj **out)
{
    for (int i = 0; i < 3; i++)
        if (memcmp(clsid, classes[i].clsid, 16) == 0)
        {
            *out = &classes[i].app;
            return 0;
        }
    *out = NULL;
    return (HRESULT)0x80040154; /* REGDB_E_CLASSNOTREG */
}
