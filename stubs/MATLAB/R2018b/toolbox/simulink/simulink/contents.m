% Stand-in for the Simulink contents file; Simulink is not installed on this machine.
% Simulink Version 9.2 (R2018b) 24-Aug-2018
