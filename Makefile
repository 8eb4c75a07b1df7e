# Builds the library, its tests and the stand-ins, and runs the tests under Mono.
export MONO_IOMAP := all

STUBS := build/stubs
TOOLS := aamacvt IgesOut amxpplot amxmplot Hpgl2dxf

.PHONY: build stubs test run

build: stubs
	dotnet build tests -nologo -v q
	dotnet build example -nologo -v q

test: build
	xvfb-run -a dotnet test tests --no-build -nologo

# Starts the example from here; it finds the native converters in its own folder.
run: build
	mono example/bin/Debug/net48/Example.exe $(ARGS)

NATIVE := libkernel32.so Sample_Convert.dll Sample_Export.dll DotNETCallSupport.dll
CFLAGS := -shared -fPIC -O2 -Wall -Wno-format-truncation

stubs: $(TOOLS:%=$(STUBS)/%.exe) $(NATIVE:%=$(STUBS)/%)

$(STUBS)/libkernel32.so: stubs/native/kernel32.c
	mkdir -p $(STUBS)
	gcc $(CFLAGS) -o $@ $^ -ldl

$(STUBS)/Sample_Convert.dll: stubs/native/sample_converter.c stubs/native/netlog.c stubs/native/netlog.h
	mkdir -p $(STUBS)
	gcc $(CFLAGS) -DSAMPLE_IMPORT -o $@ $(filter %.c,$^)

$(STUBS)/Sample_Export.dll: stubs/native/sample_converter.c stubs/native/netlog.c stubs/native/netlog.h
	mkdir -p $(STUBS)
	gcc $(CFLAGS) -DSAMPLE_EXPORT -o $@ $(filter %.c,$^)

$(STUBS)/DotNETCallSupport.dll: stubs/native/dotnet_call_support.c stubs/native/netlog.c stubs/native/netlog.h
	mkdir -p $(STUBS)
	gcc $(CFLAGS) -o $@ $(filter %.c,$^)

$(STUBS)/aamacvt.exe: stubs/tools/Aamacvt.cs stubs/tools/HostTool.cs
$(STUBS)/IgesOut.exe: stubs/tools/IgesOut.cs stubs/tools/HostTool.cs
$(STUBS)/amxpplot.exe: stubs/tools/Amxpplot.cs stubs/tools/HostTool.cs
$(STUBS)/amxmplot.exe: stubs/tools/Amxmplot.cs stubs/tools/HostTool.cs
$(STUBS)/Hpgl2dxf.exe: stubs/tools/Hpgl2dxf.cs stubs/tools/HostTool.cs

$(STUBS)/%.exe:
	mkdir -p $(STUBS)
	mcs -nologo -out:$@ $^
