# Builds the library, its tests and the stand-ins, and runs the tests under Mono.
export MONO_IOMAP := all

STUBS := build/stubs
TOOLS := aamacvt IgesOut amxpplot amxmplot Hpgl2dxf

.PHONY: build stubs test

build: stubs
	dotnet build tests -nologo -v q

test: build
	xvfb-run -a dotnet test tests --no-build -nologo

stubs: $(TOOLS:%=$(STUBS)/%.exe)

$(STUBS)/aamacvt.exe: stubs/tools/Aamacvt.cs stubs/tools/HostTool.cs
$(STUBS)/IgesOut.exe: stubs/tools/IgesOut.cs stubs/tools/HostTool.cs
$(STUBS)/amxpplot.exe: stubs/tools/Amxpplot.cs stubs/tools/HostTool.cs
$(STUBS)/amxmplot.exe: stubs/tools/Amxmplot.cs stubs/tools/HostTool.cs
$(STUBS)/Hpgl2dxf.exe: stubs/tools/Hpgl2dxf.cs stubs/tools/HostTool.cs

$(STUBS)/%.exe:
	mkdir -p $(STUBS)
	mcs -nologo -out:$@ $^
