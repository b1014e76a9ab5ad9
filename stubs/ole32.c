/* Stand-in for the map viewer's COM server, not part of the program: Mono sends COM activation
   to CoCreateInstance in "ole32.dll", found here as libole32.so on LD_LIBRARY_PATH. It lists the
   bases named one a line in the UTF-8 file $GRYM_BASES and writes what the viewer is told to do,
   one line each, to the file $GRYM_LOG, else to standard output. Built by
   cc -shared -fPIC -o stubs/libole32.so stubs/ole32.c */
#include <iconv.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef int HRESULT;
typedef struct { unsigned int a; unsigned short b, c; unsigned char d[8]; } GUID;
typedef struct Obj { void **vtbl; const char *iid; int refs; char *text; int next; } Obj;

static void *grym_vtbl[5], *collection_vtbl[5], *iterator_vtbl[4], *reference_vtbl[4],
	*view_vtbl[6], *factory_vtbl[4], *command_vtbl[3];

static int is(const GUID *g, const char *s)
{
	char t[37];
	sprintf(t, "%08X-%04X-%04X-%02X%02X-%02X%02X%02X%02X%02X%02X", g->a, g->b, g->c,
		g->d[0], g->d[1], g->d[2], g->d[3], g->d[4], g->d[5], g->d[6], g->d[7]);
	return strcmp(t, s) == 0;
}

static Obj *make(void **vtbl, const char *iid, const char *text)
{
	Obj *o = calloc(1, sizeof(Obj));
	o->vtbl = vtbl;
	o->iid = iid;
	o->refs = 1;
	o->text = text ? strdup(text) : NULL;
	return o;
}

static HRESULT QueryInterface(Obj *o, const GUID *iid, void **out)
{
	if (!is(iid, "00000000-0000-0000-C000-000000000046") && !is(iid, o->iid)) {
		*out = NULL;
		return 0x80004002; /* E_NOINTERFACE */
	}
	o->refs++;
	*out = o;
	return 0;
}

static unsigned AddRef(Obj *o) { return ++o->refs; }

static unsigned Release(Obj *o)
{
	if (--o->refs)
		return o->refs;
	free(o->text);
	free(o);
	return 0;
}

/* Converts len bytes of in; the result ends in two zero bytes, its length without them in *outlen. */
static char *convert(const char *to, const char *from, const char *in, size_t len, size_t *outlen)
{
	size_t room = len * 2 + 2, left = room;
	char *out = malloc(room), *p = out, *src = (char *)in;
	iconv_t cd = iconv_open(to, from);
	iconv(cd, &src, &len, &p, &left);
	iconv_close(cd);
	*outlen = room - left;
	p[0] = p[1] = 0;
	return out;
}

static char *from_bstr(const char *b)
{
	size_t n;
	return convert("UTF-8", "UTF-16LE", b, b ? *(const unsigned *)(b - 4) : 0, &n);
}

/* Mono's BSTR: the byte length in 4 bytes before the text, allocated with malloc. */
static char *to_bstr(const char *s)
{
	size_t n;
	char *w = convert("UTF-16LE", "UTF-8", s, strlen(s), &n), *b = malloc(4 + n + 2);
	*(unsigned *)b = n;
	memcpy(b + 4, w, n + 2);
	free(w);
	return b + 4;
}

static void log_line(const char *format, ...)
{
	const char *name = getenv("GRYM_LOG");
	FILE *f = name ? fopen(name, "a") : stdout;
	va_list args;
	va_start(args, format);
	vfprintf(f, format, args);
	va_end(args);
	fputc('\n', f);
	if (f == stdout)
		fflush(f);
	else
		fclose(f);
}

/* The index-th non-blank line of $GRYM_BASES, or with a name the line equal to it; read anew
   each time; NULL where there is none. */
static char *base_at(int index, const char *wanted)
{
	const char *name = getenv("GRYM_BASES");
	FILE *f = name ? fopen(name, "r") : NULL;
	char line[1024], *found = NULL;
	while (f && !found && fgets(line, sizeof line, f)) {
		line[strcspn(line, "\r\n")] = 0;
		if (line[0] && (wanted ? strcmp(line, wanted) == 0 : index-- == 0))
			found = strdup(line);
	}
	if (f)
		fclose(f);
	return found;
}

static Obj *reference(const char *name)
{
	return make(reference_vtbl, "EE719DD4-5C27-4441-AE57-B3DE040312F2", name);
}

static HRESULT Grym_BaseCollection(Obj *o, Obj **out)
{
	*out = make(collection_vtbl, "7C50DFA4-BFD6-4DF7-AE21-2306BA23084B", NULL);
	return 0;
}

static HRESULT Grym_GetBaseView(Obj *o, Obj *ref, short run, short allowChangeFromUI, Obj **out)
{
	*out = make(view_vtbl, "506A3A5E-825D-4353-8E35-0DDD1C11DCD2", ref->text);
	return 0;
}

static HRESULT Collection_GetBaseIterator(Obj *o, Obj **out)
{
	*out = make(iterator_vtbl, "BF69B051-5084-4A5C-84A2-1BCBAFA6344C", NULL);
	return 0;
}

static HRESULT Collection_FindBase(Obj *o, const char *name, Obj **out)
{
	char *wanted = from_bstr(name), *base = base_at(0, wanted);
	*out = base ? reference(base) : NULL;
	free(base);
	free(wanted);
	return 0;
}

static HRESULT Iterator_GetNext(Obj *o, Obj **out)
{
	char *base = base_at(o->next++, NULL);
	*out = base ? reference(base) : NULL;
	free(base);
	return 0;
}

static HRESULT Reference_Name(Obj *o, char **out)
{
	*out = to_bstr(o->text);
	return 0;
}

static HRESULT View_Activate(Obj *o, int cmdShow)
{
	log_line("Activate %s %d", o->text, cmdShow);
	return 0;
}

/* The result is an empty VARIANT: VT_EMPTY, all zero. */
static HRESULT View_ExecuteCommandLine(Obj *o, Obj *command, void *result)
{
	log_line("Execute %s %s", o->text, command->text);
	memset(result, 0, 8 + 2 * sizeof(void *));
	return 0;
}

static HRESULT View_Factory(Obj *o, Obj **out)
{
	*out = make(factory_vtbl, "9FEEC37F-5EB0-421B-B36A-8719A0F4C9CC", o->text);
	return 0;
}

/* NULL where the text is no command line: empty, not starting with '!', or a quote left open. */
static HRESULT Factory_ParseCommandLine(Obj *o, const char *bstr, Obj **out)
{
	char *text = from_bstr(bstr), *q = text;
	int quotes = 0;
	while ((q = strchr(q, '"')))
		quotes++, q++;
	*out = text[0] == '!' && quotes % 2 == 0
		? make(command_vtbl, "4A8B61FF-EF50-4B36-9458-183105A47CAA", text) : NULL;
	free(text);
	return 0;
}

static void *grym_vtbl[] = { QueryInterface, AddRef, Release, Grym_BaseCollection, Grym_GetBaseView };
static void *collection_vtbl[] = { QueryInterface, AddRef, Release, Collection_GetBaseIterator, Collection_FindBase };
static void *iterator_vtbl[] = { QueryInterface, AddRef, Release, Iterator_GetNext };
static void *reference_vtbl[] = { QueryInterface, AddRef, Release, Reference_Name };
static void *view_vtbl[] = { QueryInterface, AddRef, Release, View_Activate, View_ExecuteCommandLine, View_Factory };
static void *factory_vtbl[] = { QueryInterface, AddRef, Release, Factory_ParseCommandLine };
static void *command_vtbl[] = { QueryInterface, AddRef, Release };

HRESULT CoCreateInstance(const GUID *clsid, void *outer, unsigned context, const GUID *iid, void **out)
{
	if (!is(clsid, "1FE40EA0-BCD0-4235-B5F1-72123E3BA724")) {
		*out = NULL;
		return 0x80040154; /* REGDB_E_CLASSNOTREG */
	}
	Obj *grym = make(grym_vtbl, "060EA9BC-5E81-49F0-AD1E-4CE9CB5022BF", NULL);
	HRESULT hr = QueryInterface(grym, iid, out);
	Release(grym);
	return hr;
}
