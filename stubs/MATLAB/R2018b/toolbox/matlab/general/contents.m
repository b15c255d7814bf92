% Stand-in for the MATLAB contents file; MATLAB is not installed on this machine.
% MATLAB Version 9.5 (R2018b) 24-Aug-2018
