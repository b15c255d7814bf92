% Simulink Coder
% Version 9.0 (R2018b) 24-Aug-2018
% Stand-in for the Simulink Coder contents file; Simulink Coder is not installed on this machine.
