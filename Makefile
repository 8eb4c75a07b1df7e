# Builds the library, its tests and the stand-ins, and runs the tests under Mono.
export MONO_IOMAP := all

.PHONY: build test

build:
	dotnet build tests -nologo -v q

test: build
	xvfb-run -a dotnet test tests --no-build -nologo
