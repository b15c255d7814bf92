%MATLABRC Stand-in for the MATLAB start-up file; MATLAB is not installed on this machine.
%   MATLAB runs this file at start-up. The MATLAB integration adds its hook at the end.

format compact
