# Builds the stand-in driver and the solution, and runs the tests, the program or the example on
# the stand-in driver.
CONFIGURATION = Debug
STUB = stubs/libPCI3001.so
export LD_LIBRARY_PATH := $(CURDIR)/stubs$(if $(LD_LIBRARY_PATH),:$(LD_LIBRARY_PATH))

.PHONY: build test run example clean

build: $(STUB)
	xbuild /nologo /verbosity:minimal /p:Configuration=$(CONFIGURATION) PCI3001.sln

$(STUB): stubs/PCI3001.c
	gcc -shared -fPIC -pthread -O2 -Wall -o $@ $<

test: build
	xvfb-run -a nunit-console -nologo -noshadow -noresult tests/bin/$(CONFIGURATION)/Tests.dll

run: build
	mono 002_ReadMoreAnalogInputs/bin/$(CONFIGURATION)/ReadMoreAnalogInputs.exe

example: build
	mono 001_PCI3001NET/example/bin/$(CONFIGURATION)/Example.exe

clean:
	rm -rf $(STUB) */bin */obj */*/bin */*/obj
